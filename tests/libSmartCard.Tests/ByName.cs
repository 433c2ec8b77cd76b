using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("libSmartCard.Tests.ByName", "libSmartCard.Tests")]

namespace libSmartCard.Tests
{
    /// <summary>
    /// Runs the test classes in name order: all share one card, and SmartCardTests reads PIN 01's NullPIN state
    /// before UIFunctionsTests sets that PIN.
    /// </summary>
    public class ByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> Collections)
        {
            return Collections.OrderBy(c => c.DisplayName);
        }
    }
}

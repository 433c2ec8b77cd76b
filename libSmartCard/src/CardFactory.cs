using System;
using System.Collections.Generic;
using libPCSC.pcscWrapper;
using libSmartCard.UI;

namespace libSmartCard
{
    /// <summary>
    /// Lists the readers of the local PC/SC service and gives a connected card.
    /// </summary>
    public class CardFactory
    {
        /// <summary>
        /// One wrapper per factory, shared by every SmartCard from GetCard.
        /// </summary>
        private IpcscWrapper pcsc = new pcscWrapperLocal();

        /// <summary>
        /// All readers, each with its empty state.
        /// </summary>
        public List<ReaderListItem> ListReaders()
        {
            List<ReaderListItem> list = new List<ReaderListItem>();
            // The context is released in the finally block even when listing or a state query
            // throws.
            UIntPtr hContext = pcsc.EstablishContext();
            try
            {
                string[] readers = pcsc.ListReaders(hContext);
                // No readers gives an empty list, not null.
                if (readers != null)
                {
                    foreach (string r in readers)
                    {
                        list.Add(new ReaderListItem(r, pcsc.ReaderEmpty(hContext, r)));
                    }
                }
            }
            finally
            {
                pcsc.ReleaseContext(hContext);
            }
            return list;
        }

        /// <summary>
        /// The card in the reader, connected; null when the reader is not there or empty.
        /// </summary>
        public SmartCard GetCard(string ReaderName)
        {
            UIntPtr hContext = pcsc.EstablishContext();
            try
            {
                if (!pcsc.ReaderExists(hContext, ReaderName) || pcsc.ReaderEmpty(hContext, ReaderName))
                {
                    return null;
                }
            }
            finally
            {
                pcsc.ReleaseContext(hContext);
            }
            // The context used for the check is released first and SmartCard opens its own, so the
            // card can still be removed before it connects.
            return new SmartCard(pcsc, ReaderName);
        }
    } // End Class CardFactory
}

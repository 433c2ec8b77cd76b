using System;
using libSmartCard;

namespace libInterface
{
    /// <summary>
    /// What a card-manager host calls on a plug-in
    /// </summary>
    public interface ISmartPlugIn
    {
        event EventHandler<GlobalCardControlArgs> GlobalCardControl;
        event EventHandler<NotifyShowEventArgs> ShowNotify;

        string Text { get; }
        string VersionString { get; }

        bool Initialize(SmartCard s, VersionInformation ver);
        /// <summary>
        /// This is the host-to-plug-in direction; GlobalCardControl carries the same arguments from
        /// plug-in to host.
        /// </summary>
        void GlobalCardControlEvent(GlobalCardControlArgs args);
        void DeActivate();
    }
}

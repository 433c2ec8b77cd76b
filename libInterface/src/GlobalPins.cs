using System.Collections.Generic;

namespace libInterface
{
    /// <summary>
    /// A PIN of the card as the host knows it: its ID, its name, the application it belongs to and whether it is global
    /// </summary>
    public class PinInfo
    {
        public string ID;
        public string Name;
        public string AID;
        public bool GlobalPin;

        public PinInfo(string id, string name, string aid, bool globalPin)
        {
            ID = id;
            Name = name;
            AID = aid;
            GlobalPin = globalPin;
        }
    }

    /// <summary>
    /// The PINs of the card, shared by all plug-ins (PlugInBase.myGlobals)
    /// </summary>
    public class GlobalPins
    {
        /// <summary>
        /// Shared by all plug-ins, so a change made by one plug-in is seen by the others.
        /// </summary>
        public List<PinInfo> Pins = new List<PinInfo>();

        public PinInfo getPinInfoByPinId(string id)
        {
            // Returns the first PIN whose ID is exactly equal (case-sensitive), or null when none
            // matches or the list is empty.
            return Pins.Find(p => p.ID == id);
        }
    }
}

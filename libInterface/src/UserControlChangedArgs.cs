/*
 * Event data carrying one UserControl, stored as given in NewControl.
 */
using System;
using System.Windows.Forms;

namespace libInterface
{
    public class UserControlChangedArgs : EventArgs
    {
        public UserControl NewControl;

        public UserControlChangedArgs(UserControl uc)
        {
            NewControl = uc;
        }
    }
}

/*
 * Carries the old and new user level as strings plus a flag stored as UserLevelAsLabel; the
 * constructor sets all three and private setters keep them fixed.
 */
using System;

namespace CommonNetLib.ManagedProxy.UserLevelManager.Events
{
    public class UserLevelChangedEventArgs : EventArgs
    {
        public UserLevelChangedEventArgs(string oldUserLevel, string newUserLevel, bool asLabel)
        {
            OldUserLevel = oldUserLevel;
            NewUserLevel = newUserLevel;
            UserLevelAsLabel = asLabel;
        }

        public string OldUserLevel { get; private set; }

        public string NewUserLevel { get; private set; }

        public bool UserLevelAsLabel { get; private set; }
    }
}

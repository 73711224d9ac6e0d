/*
 * Declares how managed code asks for a user's access to a function, builds a parameter filter for
 * it, and gets or sets the active user level by id or label.
 */
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.UserLevelManager.Definitions;

namespace CommonNetLib.ManagedProxy.UserLevelManager.Interfaces
{
    public interface IUserLevelManagerProxyCallback
    {
        //***********
        // functions
        //***********

        bool GetUserAccessLevel(int functionId, string functionData, ref UserAccessLevel userAccessLevel);

        /// <summary>
        /// parameterFilterProxy is ref, so the implementation can replace the caller's reference.
        /// </summary>
        bool CreateParameterFilter(int functionId, string functionData, ref ParameterFilterProxy parameterFilterProxy);

        bool GetActiveUserLevelId(ref string userLevelId);

        bool SetActiveUserLevelId(string userLevelId);

        bool GetActiveUserLevelLabel(ref string userLevelLabel);

        bool SetActiveUserLevelLabel(string userLevelLabel);
    }
}

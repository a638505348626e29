/*
 * Turns the slot-to-device array into a list of PlayerInformation entries for PlayersChanged
 * subscribers, skipping empty slots.
 */
using System.Collections.Generic;

namespace PlayerManagement
{
    public class PlayersChangedEventArgs
    {
        private List<PlayerInformation> playerInformationList;
        public PlayersChangedEventArgs(int[] playerToDeviceId)
        {
            // generate a new list of PlayerInformation
            playerInformationList = new List<PlayerInformation>();
            for (int i = 0; i < playerToDeviceId.Length; i++)
            {
                // The list is filled once here, so later changes to the array don't alter it. For
                // example, [5, 9, -1, -1] gives entries for slots 0 and 1.
                if (playerToDeviceId[i] != PlayerManager.PLAYER_ID_NOT_ASSIGNED)
                {
                    playerInformationList.Add(new PlayerInformation(i, playerToDeviceId[i], i));
                }
            }
        }

        public List<PlayerInformation> PlayerInformationList
        {
            get { return playerInformationList; }
        }
    }
}

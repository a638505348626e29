/*
 * Keeps one manager alive across scenes that links up to four player slots to input device ids. At
 * startup it marks every slot empty, records each connected device as unassigned and then follows
 * device changes. While join listening is on, a button press from an unassigned device claims the
 * next slot. A press from an assigned device frees that player's slot, and later players shift
 * down so filled slots stay packed from index zero. Each join or leave raises the static
 * PlayersChanged event with a list built from the slot array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using PlayerCharacter;

namespace PlayerManagement
{
    public class PlayerManager : MonoBehaviour
    {
        /// <summary>
        /// The first manager to wake keeps this reference, and any later copy destroys itself so
        /// only one handles devices.
        /// </summary>
        private static PlayerManager instance;
        /// <summary>
        /// A device id moves from this list to assignedDeviceIds when it joins, and moves back when
        /// its player leaves.
        /// </summary>
        public List<int> unassignedDeviceIds = new List<int>();
        public List<int> assignedDeviceIds = new List<int>();

        [SerializeField] private InputActionReference joinInputActionReference;
        private InputAction joinInputAction;
        private static int MAX_NUMBER_OF_PLAYERS = 4;

        /// <summary>
        /// Slots are kept packed, so this count is also the slot index the next joining player
        /// gets.
        /// </summary>
        public int numberOfAssignedPlayers;
        /// <summary>
        /// Indexed by player slot, and each entry holds a device id or PLAYER_ID_NOT_ASSIGNED.
        /// </summary>
        public int[] playerToDeviceId = new int[MAX_NUMBER_OF_PLAYERS];
        internal static int PLAYER_ID_NOT_ASSIGNED = -1;
        public static event EventHandler<PlayersChangedEventArgs> PlayersChanged;
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }        
            
            // Keeps the manager and its slot assignments alive when a new scene loads.
            DontDestroyOnLoad(gameObject);
        }
        // called when the Scene loads
        void Start()
        {
            // initialize playerToDeviceId as empty (no players assigned)
            for (int i = 0; i < playerToDeviceId.Length; i++)
            {
                // Without this the array would hold zeros, and the checks against
                // PLAYER_ID_NOT_ASSIGNED would treat every slot as taken by device 0.
                playerToDeviceId[i] = PLAYER_ID_NOT_ASSIGNED;
            }

            foreach (InputDevice device in InputSystem.devices)
            {
                RegisterDevice(device.deviceId, device.name);
            }

            InputSystem.onDeviceChange += OnDeviceChange;


            // Cached here so ListenToJoinInputActions can enable the action and subscribe to it
            // later.
            joinInputAction = joinInputActionReference.action;

        }
        /// <summary>
        /// Does nothing before an instance exists. Calling it with true twice in a row subscribes
        /// the handler twice, so one press would run the join logic twice.
        /// </summary>
        public static void ListenToJoinInputActions(bool enabled)
        {
            if (instance != null)
            {
                if (enabled == true)
                {
                    Debug.Log("Now Listening to join InputActions...");
                    instance.joinInputAction.Enable();
                    instance.joinInputAction.performed += instance.OnJoinActionPerformed;
                }
                else
                {
                    Debug.Log("Stopped Listening to join InputActions...");
                    instance.joinInputAction.performed -= instance.OnJoinActionPerformed;
                    instance.joinInputAction.Disable();
                }
            }
        }

        /// <summary>
        /// Only records the id as free to join; no player slot changes.
        /// </summary>
        private void RegisterDevice(int id, string name)
        {
            // Add device to device list
            unassignedDeviceIds.Add(id);
            Debug.Log("Device added: " + name + " with id: " + id);
        }
        /// <summary>
        /// Only additions change state. A known id, assigned or not, just logs, so a reconnected
        /// device keeps its player. A disconnection only logs and leaves the id in its list.
        /// </summary>
        private void OnDeviceChange(InputDevice device, InputDeviceChange change)
        {
            int id = device.deviceId;
            string name = device.name;

            switch (change)
            {
                case InputDeviceChange.Added:
                    // the device is either new OR reconnected
                    if (assignedDeviceIds.Contains(id)) // if the reconnected device was assigned to a player
                    {
                        Debug.Log("Device reconnected: " + name + " with id: " + id);
                    }
                    else if (!unassignedDeviceIds.Contains(id)) // if it's new device
                    {
                        RegisterDevice(id, name);
                    }
                    break;
                case InputDeviceChange.Disconnected:
                    Debug.Log("Device disconnected: " + name);
                    break;
            }
        }

        private void OnJoinActionPerformed(InputAction.CallbackContext context)
        {
            // Only a pressed value counts, so a release of the button does nothing.
            if (context.ReadValueAsButton())
            {
                int id = context.control.device.deviceId;
                string name = context.control.device.name;
                // The same join button toggles: an unassigned device joins, and an assigned device
                // makes its player leave.
                if (!assignedDeviceIds.Contains(id))
                {
                    TryJoinPlayerUsing(id, name);
                }
                else // if the device is already bound to a Player, then remove that player from the playerList
                {
                    for (int i = 0; i < numberOfAssignedPlayers; i++)
                    {
                        if (playerToDeviceId[i] == id)
                        {
                            UnassignPlayer(i);
                        }
                    }
                }
            }
        }
        private void TryJoinPlayerUsing(int id, string name)
        {
            // If the number of currently playing players is within maximum range, add player to playerToDeviceId
            if (numberOfAssignedPlayers < MAX_NUMBER_OF_PLAYERS)
            {
                // With players already in slots 0 and 1, the count is 2, so the new player takes
                // slot 2.
                int playerId = numberOfAssignedPlayers;
                assignedDeviceIds.Add(id);
                unassignedDeviceIds.Remove(id);
                playerToDeviceId[playerId] = id;
                numberOfAssignedPlayers++;

                OnPlayersChanged();
                Debug.Log("User: " + playerId + " joined with device: " + id + " (" + name + ")");
            }
        }
        private void UnassignPlayer(int playerId)
        {
            // Freeing an empty slot would otherwise lower the count and raise the event with
            // nothing removed.
            if (playerToDeviceId[playerId] != PLAYER_ID_NOT_ASSIGNED)
            {
                // The device that was used by that player...
                int unassignedDeviceId = playerToDeviceId[playerId];

                // becomes no longer assigned to the player...
                playerToDeviceId[playerId] = PLAYER_ID_NOT_ASSIGNED;
                assignedDeviceIds.Remove(unassignedDeviceId);
                unassignedDeviceIds.Add(unassignedDeviceId);
                

                // and if the player removed was not the last on the list then we need to
                // adapt playerId-deviceID links.
                if (playerId != numberOfAssignedPlayers - 1)
                {
                    for (int i = playerId; i < numberOfAssignedPlayers; i++)
                    {
                        if (playerToDeviceId[i] == PLAYER_ID_NOT_ASSIGNED)
                        {
                            // we find the first assigned player ID that comes after the removed player ID
                            for (int j = i + 1; j < MAX_NUMBER_OF_PLAYERS; j++)
                            {
                                if (playerToDeviceId[j] != PLAYER_ID_NOT_ASSIGNED)
                                {
                                    // this spot takes the assigned player ID
                                    playerToDeviceId[i] = playerToDeviceId[j];
                                    // the old spot gets marked as unassigned
                                    playerToDeviceId[j] = PLAYER_ID_NOT_ASSIGNED;
                                    break;
                                }
                            }
                        }
                    }
                    
                }

                numberOfAssignedPlayers--;

                OnPlayersChanged();
                Debug.Log("User: " + playerId + " left. Device: " + unassignedDeviceId + " is now " + "unassigned.");
            }
        }

        /// <summary>
        /// The event fires only when it has subscribers, and each call builds a fresh list from the
        /// array as it is now.
        /// </summary>
        private void OnPlayersChanged()
        {
            if (PlayersChanged != null)
            {
                PlayersChanged(this, new PlayersChangedEventArgs(playerToDeviceId));
            }
        }
    }
}

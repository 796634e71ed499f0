/*
 * Serializable container holding the ids of the player's friends as strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RfLeaderBoard
{
    [System.Serializable]
    public class UserFriends
    {
        public List<string> FriendsId = new List<string>();
    }
}

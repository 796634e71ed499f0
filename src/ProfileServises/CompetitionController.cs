/*
 * Keeps the survival competition progress in the profile data store under fixed string keys. Every
 * CompetitionStats property reads or writes ProfileServicesDataHandler on each access. Missing
 * keys fall back to defaults: false, 0, -1 for the HP values, and midnight of the server day for
 * the period end. The ProfileServises types hold profile, leaderboard and competition entries as
 * plain serializable fields. PlayerFriends keeps the friend ids in one cached list that is saved
 * as JSON.
 */
using System;
using System.Collections.Generic;
using ProfileServises;
using System.Linq;
using RfLeaderBoard;
using UnityEngine;
using UnityEngine.UI;

public static class CompetitionStats
{
    public static bool InCompetition
    {
        get { return ProfileServicesDataHandler.GetBool("InCompetition", false); }
        set { ProfileServicesDataHandler.SetBool("InCompetition", value); }
    }

    public static int CompetitionBattle
    {
        get {
            // Stored counts above 20 read back as 0. A count of 20 is returned as is, and
            // CompetitionController treats it as finished.
            int compet = ProfileServicesDataHandler.GetInt("CompetitionButtle", 0);
            return compet > 20 ? 0 : compet; }
        // Getter and setter must use the same key string, or saved progress is no longer found.
        set { ProfileServicesDataHandler.SetInt("CompetitionButtle", value); }
    }

    public static DateTime newCompetitionTime
    {
        get
        {
            DateTime result;
            // The value is written with ToString and read with TryParse, both in the current
            // culture. An empty or unreadable value falls back to midnight of the server day.
            if (!DateTime.TryParse(ProfileServicesDataHandler.GetString("newCompetitionTime", string.Empty), out result))
            {
                result = new DateTime(AppTime.serverTime.Year, AppTime.serverTime.Month, AppTime.serverTime.Day);
                result.AddDays(1);
            }
            return result;
        }
        set { ProfileServicesDataHandler.SetString("newCompetitionTime", value.ToString()); }
    }

    public static float CompetitionBotHp
    {
        // Reads -1 when the key is absent. CompetitionController treats a negative value as no HP
        // stored and 0 as out of HP.
        get { return ProfileServicesDataHandler.GetFloat("CompetitionBotHp", -1); }
        set { ProfileServicesDataHandler.SetFloat("CompetitionBotHp", value); }
    }

    public static bool CompetitionHasHpData
    {
        get { return ProfileServicesDataHandler.HasKey("CompetitionBotHp"); }
        set
        {
            // Only false does anything: it deletes the key, so the HP reads -1 again. Setting true
            // is ignored.
            if (!value)
                ProfileServicesDataHandler.DeleteKey("CompetitionBotHp");
        }
    }

    public static float CompetitionArmorHp
    {
        get { return ProfileServicesDataHandler.GetFloat("CompetitionArmorHp", -1); }
        set { ProfileServicesDataHandler.SetFloat("CompetitionArmorHp", value); }
    }

    public static bool CompetitionHasArmorHpData
    {
        get { return ProfileServicesDataHandler.HasKey("CompetitionArmorHp"); }
        set
        {
            if (!value)
                ProfileServicesDataHandler.DeleteKey("CompetitionArmorHp");
        }
    }


    public static int CompetitionBotID
    {
        get { return ProfileServicesDataHandler.GetInt("CompetitionBotID", 0); }
        set { ProfileServicesDataHandler.SetInt("CompetitionBotID", value); }
    }

    public static int CompetitionArmorID
    {
        get { return ProfileServicesDataHandler.GetInt("CompetitionArmorID", 0); }
        set { ProfileServicesDataHandler.SetInt("CompetitionArmorID", value); }
    }

    public static int CompetitionWeaponID
    {
        get { return ProfileServicesDataHandler.GetInt("CompetitionWeaponID", 0); }
        set { ProfileServicesDataHandler.SetInt("CompetitionWeaponID", value); }
    }

    public static void ClearAll()
    {
        CompetitionWeaponID = 0;
        CompetitionArmorID = 0;
        // Armor HP is written as 0, so its key exists afterwards; bot HP is not touched here.
        CompetitionArmorHp = 0;
        CompetitionBattle = 0;
        CompetitionBotID = 0;
        InCompetition = false;
        // DateTime.MinValue is earlier than any day, so until a new end is set the period reads as
        // over.
        newCompetitionTime = new DateTime();
    }
}

namespace ProfileServises
{
    [Serializable]
    public class UserGarage
    {
        public string Id;
        public string Name;
        public int Wins;
        public int Battles;
        public int Bot;
        public int Weapon;
        public int Armor;
        public bool Vip;
        public int Raiting;
        public int Tournament;
        public int AvatarNum;
    }

    [Serializable]
    public class UserInfo
    {
        public int Position;
        public string Name;
        public string Id;
        public int Rate;
        public bool Vip;
        public int AvatarNum;
    }

    [Serializable]
    public class UserCompetitionInfo
    {
        public string Name;
        public int AvatarNum;
        public bool InCompetition;
        public int Battle;
        public string id;
        /// <summary>
        /// Set to the zero-based list index by CompetitionController.OnAllProfileButtonClick.
        /// </summary>
        public int position;
    }

    public static class PlayerFriends
    {
        /// <summary>
        /// After the first GetFriendsId call this holds the same list object as cashFriendId, so
        /// SaveFriendList serializes the current ids.
        /// </summary>
        private static UserFriends allFriends = new UserFriends();
        private const string friendKey = "player_friends";
        private static List<string> cashFriendId = null;

        /// <summary>
        /// There is no duplicate check, so adding an id that is already present stores it twice.
        /// </summary>
        public static void AddToFriendList(string id)
        {
            // Add and Remove load the stored friends first, so the save keeps them.
            GetFriendsId().Add(id);
            SaveFriendList();
        }

        private static void SaveFriendList()
        {
            ProfileServicesDataHandler.SetString(friendKey, JsonUtility.ToJson(allFriends));
            cashFriendId = allFriends.FriendsId;
        }

        public static List<string> GetFriendsId()
        {
            // The list is loaded from storage once. Later calls return the same live list, so
            // callers that change it change what the next save writes.
            if (cashFriendId == null)
            {
                string friendJson = ProfileServicesDataHandler.GetString(friendKey, string.Empty);
                if (!string.IsNullOrEmpty(friendJson))
                {
                    cashFriendId = (JsonUtility.FromJson<UserFriends>(ProfileServicesDataHandler.GetString(friendKey, string.Empty))).FriendsId;
                }
                else
                {
                    cashFriendId = new List<string>();
                }
                allFriends.FriendsId = cashFriendId;
            }
            return cashFriendId;
        }

        public static bool UserIsFriend(string friendId)
        {
            return GetFriendsId().Contains(friendId);
        }

        public static void RemoveFromFriend(string friendId)
        {
            // List.Remove drops only the first match. An unknown id leaves the list unchanged, but
            // it is still saved.
            GetFriendsId().Remove(friendId);
            SaveFriendList();
        }
    }
}

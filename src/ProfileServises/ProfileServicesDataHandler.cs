/*
 * Keeps a profile of key-value settings in an in-memory JSON object that is mirrored to
 * PlayerPrefs and to a remote profile service. Each setter raises NeedToSend, stores the value in
 * both places and sends a one-key JSON patch through ProfileServicesManager.Instance, which must
 * already exist. Each getter checks the JSON first. A key found only in PlayerPrefs is read there
 * and copied forward through its setter, which also sends it, and a key found nowhere yields the
 * default without being stored.
 */
using System;
using System.Text;
using AMUtils;
using UnityEngine;

namespace ProfileServises
{
    public class ProfileServicesDataHandler
    {
        public static JSONObject JSONData;
        /// <summary>
        /// Raised by every setter and by DeleteKey; ProfileServicesManager lowers it after a
        /// successful send.
        /// </summary>
        public static bool NeedToSend;

        static ProfileServicesDataHandler()
        {
            JSONData = new JSONObject();
        }
        
        /// <summary>
        /// In each setter, NeedToSend is raised before the send starts because the manager's patch
        /// coroutine skips sending while the flag is false.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            NeedToSend = true;
            JSONData.Add(key, value);
            PlayerPrefsHelper.SetInt(key, value);
            JSONObject NewData = new JSONObject();
            NewData.Add(key, value);
            ProfileServicesManager.Instance.SendData(NewData.ToString());
        }

        public static void SetFloat(string key, float value)
        {
            NeedToSend = true;
            JSONData.Add(key, value);
            PlayerPrefsHelper.SetFloat(key, value);
            JSONObject NewData = new JSONObject();
            NewData.Add(key, value);
            ProfileServicesManager.Instance.SendData(NewData.ToString());
        }

        /// <summary>
        /// Strings are kept as Base64 of their UTF-8 bytes in both stores; e.g. "hi" becomes the
        /// bytes 0x68 0x69 and is stored as "aGk=".
        /// </summary>
        public static void SetString(string key, string value)
        {
            NeedToSend = true;
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            value=Convert.ToBase64String(bytes);

            JSONData.Add(key, value);
            PlayerPrefsHelper.SetString(key, value);
            JSONObject NewData = new JSONObject();
            NewData.Add(key, value);
            ProfileServicesManager.Instance.SendData(NewData.ToString());
        }

        public static void SetBool(string key, bool value)
        {
            NeedToSend = true;
            JSONData.Add(key, value);
            PlayerPrefsHelper.SetBool(key, value);
            JSONObject NewData = new JSONObject();
            NewData.Add(key, value);
            ProfileServicesManager.Instance.SendData(NewData.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JSONNode RawInt = JSONData[key];
            int Value = defaultValue;
            if (RawInt == null)
            {
                if (PlayerPrefsHelper.HasKey(key))
                {
                    // The stored value, not defaultValue, is used here because the key exists;
                    // copying it into the JSON means later reads skip PlayerPrefs.
                    Value = PlayerPrefsHelper.GetInt(key, 0);
                    SetInt(key,Value);
                }
            }
            else
            {
                Value = RawInt.AsInt;
            }

            return Value;
        }
        
        public static float GetFloat(string key, float defaultValue = 0)
        {
            JSONNode RawFloat = JSONData[key];
            float Value = defaultValue;
            if (RawFloat == null)
            {
                if (PlayerPrefsHelper.HasKey(key))
                {
                    Value = PlayerPrefsHelper.GetFloat(key, 0f);
                    SetFloat(key,Value);
                }
            }
            else
            {
                Value = RawFloat.AsFloat;
            }

            return Value;
        }
        
        public static string GetString(string key, string defaultValue = "")
        {
            JSONNode RawString = JSONData[key];
            string Value = defaultValue;
            if (RawString == null)
            {
                if (PlayerPrefsHelper.HasKey( key))
                {
                    Value = PlayerPrefsHelper.GetString(key, string.Empty);
                    // SetString expects plain text, so the stored Base64 is decoded here before
                    // the setter encodes it again.
                    SetString(key, Encoding.UTF8.GetString(Convert.FromBase64String(Value)));
                }
                else
                    return defaultValue;
            }
            else
            {
                Value = RawString;
            }

            // Both branches hold Base64 here; a missing key has returned its plain default above.
            byte[] bytes = Convert.FromBase64String(Value);
            Value = Encoding.UTF8.GetString(bytes);
            return Value;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            JSONNode RawBool = JSONData[key];
            bool Value = defaultValue;
            if (RawBool == null)
            {
                if (PlayerPrefsHelper.HasKey(key))
                {
                    Value = PlayerPrefsHelper.GetBool(key);
                    SetBool(key,Value);
                }
            }
            else
            {
                Value = RawBool.AsBool;
            }

            return Value;
        }

        /// <summary>
        /// Sends the whole profile through the manager rather than a one-key patch.
        /// </summary>
        public static void DeleteKey(string key)
        {
            NeedToSend = true;
            JSONData.Remove(key);
            PlayerPrefsHelper.DeleteKey(key);
            ProfileServicesManager.Instance.SendData();
        }

        /// <summary>
        /// Clears local state and asks the service to remove the profile; NeedToSend is left as it
        /// was.
        /// </summary>
        public static void DeleteAll()
        {
            JSONData = new JSONObject();
            PlayerPrefsHelper.DeleteAll();
            ProfileServicesManager.Instance.RemoveData();
        }
        
        /// <summary>
        /// A key counts as present when its JSON value converts to a non-empty string or, failing
        /// that, when PlayerPrefs has it; unlike the getters, this copies nothing.
        /// </summary>
        public static bool HasKey(string key)
        {
            JSONNode HaseKey = JSONData[key];
            bool Result = !string.IsNullOrEmpty(HaseKey);
            if(!Result)
                if (PlayerPrefsHelper.HasKey(key))
                    Result = true;
            return Result;
        }
    }
}

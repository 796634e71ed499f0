/*
 * Runs as a single persistent scene object that sends the profile held by
 * ProfileServicesDataHandler to the remote service through ProfileServicesClient. Awake keeps the
 * first instance, carries it across scene loads and resends the whole profile on every active
 * scene change. Unless CustomLogin is set, it also logs in with the device identifier. One-key
 * patches and whole-profile sends both run as coroutines on this object and, when they succeed,
 * lower the handler's NeedToSend flag, which both of them check before sending.
 */
using System;
using System.Collections;
using AMUtils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ProfileServises
{
    public class ProfileServicesManager : MonoBehaviour
    {
        #region static
        private static ProfileServicesManager m_Instance;

        /// <summary>
        /// Экземпляр менеджера данных
        /// </summary>
        public static ProfileServicesManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
        #endregion

        #region public
        [Tooltip("При установке значения true отключится автоматический логин.\nЛогин ручным путем нужен если вы хотите задать собственный уникальный ID пользователя.\nПри автоматическом логине в качестве ID на сервере будет использоваться ID девайса.")]
        [SerializeField]
        private bool CustomLogin;
        
        /// <summary>
        /// для остладочного вывода true - включен
        /// </summary>
        public bool LogDebug = true;
        #endregion

        #region private
        /// <summary>
        /// Set when a one-key patch fails; until a whole-profile send succeeds, a later patch's
        /// success does not clear NeedToSend.
        /// </summary>
        private bool m_PatchFailed;

        private void Awake()
        {
            // A second instance, e.g. from reloading the scene that holds this object, destroys
            // its GameObject, so Instance keeps pointing at the first.
            if (m_Instance == null)
            {
                m_Instance = this;
                DontDestroyOnLoad(this);
                SceneManager.activeSceneChanged += (arg0, arg1) =>
                {
                    // Runs through sendData(), so nothing goes out on a scene change unless
                    // NeedToSend is raised.
                    StartCoroutine(sendData());
                };
                ProfileServicesClient.LogDebug = LogDebug;
                // With CustomLogin set, no login starts here.
                if (!CustomLogin)
                    StartCoroutine(ProfileServicesClient.Login(SystemInfo.deviceUniqueIdentifier, (success =>
                    {
                        if (success)
                        {
                            if (LogDebug)
                                Debug.Log("Login success");
                        }
                        else
                        {
                            if (LogDebug)
                                Debug.LogError("Login failed");
                        }
                    }), 5));
            }
            else
            {
                Destroy(gameObject);
            }
        }
        #endregion
        #region other

        #region public
        /// <summary>
        /// Failure is logged even with LogDebug off.
        /// </summary>
        public void RemoveData()
        {
            StartCoroutine(ProfileServicesClient.RemoveProfile((success =>
            {
                if (success)
                {
                    if (LogDebug)
                        Debug.Log("Profile removed");
                }
                else
                {
                    Debug.LogError("Profile removing failed");
                }
            })));
        }

        /// <summary>
        /// Both overloads start a coroutine on this object, which stops if this GameObject is
        /// destroyed or deactivated.
        /// </summary>
        public void SendData(string body)
        {
            StartCoroutine(sendData(body));
        }

        public void SendData()
        {
            StartCoroutine(sendData());
        }

        private void OnApplicationQuit()
        {
            ProfileServicesClient.AppExit();
        }

        /// <summary>
        /// The callback is wrapped and called only when the patch succeeds; a null callback throws
        /// at that point.
        /// </summary>
        public void SetPlayerRate(int value, Action callback)
        {
            StartCoroutine(setPlayerRate(value, () =>
            {
                callback();
            }));
        }
        #endregion
        #region private

        /// <summary>
        /// Adds the rate to the shared JSON and patches it directly, bypassing the NeedToSend check
        /// and leaving the flag unchanged.
        /// </summary>
        public IEnumerator setPlayerRate(int value, Action callback)
        {
            var newJsonData = new JSONObject();
            newJsonData.Add("PlayerRateMobile", value);
            ProfileServicesDataHandler.JSONData.Add("PlayerRateMobile", value);

            yield return ProfileServicesClient.PatchProfile(newJsonData.ToString(), delegate(bool result)
            {
                if (result)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Sends the whole JSONData; success lowers NeedToSend and clears m_PatchFailed, while
        /// failure leaves both as they were for the next scene change or DeleteKey.
        /// </summary>
        private IEnumerator sendData()
        {
            if (ProfileServicesDataHandler.NeedToSend)
                yield return ProfileServicesClient.SendProfile((succsess =>
                {
                    if (succsess)
                    {
                        if (LogDebug)
                            Debug.Log("Data sended\n" + ProfileServicesDataHandler.JSONData.ToString());
                        ProfileServicesDataHandler.NeedToSend = false;
                        m_PatchFailed = false;
                    }
                }));
        }

        private IEnumerator sendData(string body)
        {
            // A successful one-key patch clears the flag only while no other key's patch has
            // failed; a failed one keeps it raised for the whole-profile send.
            if (ProfileServicesDataHandler.NeedToSend)
                yield return ProfileServicesClient.PatchProfile(body, (succsess =>
                {
                    // Example: patch A fails, raising both flags; patch B then succeeds, but
                    // NeedToSend stays raised until sendData() succeeds.
                    if (succsess)
                    {
                        if (LogDebug)
                            Debug.Log("Data sended\n" + body);
                        if (!m_PatchFailed)
                            ProfileServicesDataHandler.NeedToSend = false;
                    }
                    else
                        ProfileServicesDataHandler.NeedToSend = m_PatchFailed = true;
                }));
        }

        #endregion
        #endregion
    }
}

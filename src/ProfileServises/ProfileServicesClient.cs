using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace ProfileServises
    {
    public class ProfileServicesClient
        {
        private const string URL               = "https://api.game-profiles.example/v3";
        private const string AUTHORIZATION_API = "/auth/api";
        private const string PROFILES_API      = "/profile/api";
        private const string LOGIN             = "/login";
        private const string LOGOUT            = "/logout";
        private const string REFRESH_SESSION   = "/refresh_session";
        private const string PROFILES          = "/profiles";
        private const string LEADERBOARDS      = "/leaderboards";
        private const string LISTBOARDS        = "/listboards";
        private const string ID                = "/id:";
        private const string POSITIONS         = "/positions";
        private const string MY                = "/my";
        private const string MOVE              = "/move";


        private static string UserID, Token, RefreshToken;

        public static bool LogDebug = true;



        // Основной метод, подключающий к севрвису пользователя.
        // callback          - возвращает результат попытки логина
        private static IEnumerator Login(Action<bool> callback, string UserId = "")
            {
            if (string.IsNullOrEmpty(UserId)) UserId = SystemInfo.deviceUniqueIdentifier;

            yield return WaitAMBuildParcer();

            AMUtils.JSONObject postData = new AMUtils.JSONObject();
            postData.Add("social_id",   UserId);
            postData.Add("social_type", "anonymous");
            postData.Add("need_refresh", true);
            postData.Add("token_type",  "token");

            using (UnityWebRequest www = UnityWebRequest.Put(URL + AUTHORIZATION_API + LOGIN, postData.ToString()))
                {
                www.method = "POST";
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);

                yield return www.SendWebRequest();

                if (www.responseCode == 200)
                    {
                    Token        =  AMUtils.JSON.Parse(www.downloadHandler.text)["token"];
                    RefreshToken =  AMUtils.JSON.Parse(www.downloadHandler.text)["refresh_token"];

                    callback(true);
                        {
                        yield break;
                        }
                    }
                callback(false);
                }

            }


        // Основной метод, подключающий к севрвису пользователя.
        // callback          - возвращает результат попытки логина
        public static IEnumerator Login(string socialId, Action<bool> callback, int timeout = 5)
            {
            yield return WaitAMBuildParcer();

            UserID = string.IsNullOrEmpty(socialId) ? SystemInfo.deviceUniqueIdentifier : socialId;



            AMUtils.JSONObject postData = new AMUtils.JSONObject();
            postData.Add("social_id",   UserID);
            postData.Add("social_type", "anonymous");
            postData.Add("need_refresh", true);
            postData.Add("token_type",  "token");

            using (UnityWebRequest www = UnityWebRequest.Put(URL + AUTHORIZATION_API + LOGIN, postData.ToString()))
                {
                www.method = "POST";
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.timeout = timeout;

                yield return www.SendWebRequest();

                if (www.responseCode == 200)
                    {
                    Token        =  AMUtils.JSON.Parse(www.downloadHandler.text)["token"];
                    RefreshToken =  AMUtils.JSON.Parse(www.downloadHandler.text)["refresh_token"];

                    bool getProfileDone = false;
                    yield return ProfileServicesClient.GetProfile(success => { getProfileDone = success; });
                    callback(getProfileDone);

                    yield break;
                    }
                callback(false);
                }
            }

        #if !UNITY_EDITOR
        public static void AppExit()
            {
            // Not disposed: disposing a request in flight aborts it, and nothing here waits for it.
            UnityWebRequest _www = UnityWebRequest.Put(URL + AUTHORIZATION_API + LOGOUT, "{}");
            _www.SetRequestHeader("Content-Type",  "application/json");
            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
            _www.SetRequestHeader("Authorization", "Token " + Token);
            _www.SendWebRequest();
            }
        #endif

        // Метод, отключающий пользователя
        public static IEnumerator Logout()
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Put(URL + AUTHORIZATION_API + LOGOUT, "{}"))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("Authorization", "Token " + Token);

                yield return www.SendWebRequest();
                }
            }


        // Метод, обновляющий токен с обратной связью по статусу выполнения
        private static IEnumerator RefreshSession(Action<bool> callback)
            {
            yield return WaitAMBuildParcer();
            AMUtils.JSONObject JSONData = new AMUtils.JSONObject();
            JSONData.Add("refresh_token",  "Token " + RefreshToken);
            JSONData.Add("token_type",  "token");

            using (UnityWebRequest www = UnityWebRequest.Put(URL + AUTHORIZATION_API + REFRESH_SESSION, JSONData.ToString()))
                {
                www.method = "POST";
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);

                yield return www.SendWebRequest();

                if (www.responseCode == 200)
                    {
                    Token =  AMUtils.JSON.Parse(www.downloadHandler.text)["token"];

                    callback(true);
                        {
                        yield break;
                        }
                    }
                callback(false);
                }
            }


        // Метод, получающий профиль пользователя
        private static IEnumerator GetProfile(Action<bool> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + MY))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(success => { refreshDone = success; });

                    #if UNITY_EDITOR
                    if (refreshDone) Debug.LogError("RefreshSession Done");
                        else          Debug.LogError("RefreshSession False");
                    #endif

                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + MY))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            // Пробуем получить профиль игрока, при успешном исходе
                            // возвращаем распаршанный профиль
                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text.Contains("custom_profile_data"))
                                    {
                                    ProfileServicesDataHandler.JSONData = AMUtils.JSON.Parse(_www.downloadHandler.text)["custom_profile_data"].AsObject;
                                    ProfileServicesDataHandler.JSONData.Add("_in_user_id", UserID);
                                    ProfileServicesDataHandler.JSONData.Add("_in_version", "1.0.0");
                                    yield return SendProfile(submitSucces => { });
                                    }
                                else
                                    ProfileServicesDataHandler.JSONData = AMUtils.JSON.Parse(_www.downloadHandler.text).AsObject;

                                callback(true);

                                yield break;
                                }

                            callback(false);
                            }
                        }
                    }

                // если профиль не был найден - создаем новый
                else if (www.responseCode == 404)
                    {
                    if (UserID != SystemInfo.deviceUniqueIdentifier)
                        {
                        yield return Logout();
                        bool loginDone = false;
                        yield return Login(success => { loginDone = success; });
                        if (loginDone)
                            {
                            using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + MY))
                                {
                                _www.SetRequestHeader("Content-Type",  "application/json");
                                _www.SetRequestHeader("Authorization", "Token " + Token);
                                _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                                _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                                _www.SetRequestHeader("version",       "1.0.0");

                                yield return _www.SendWebRequest();

                                // Пробуем получить профиль игрока, при успешном исходе
                                // возвращаем распаршанный профиль
                                if (_www.responseCode == 200)
                                    {
                                    if (_www.downloadHandler.text.Contains("custom_profile_data"))
                                        {
                                        ProfileServicesDataHandler.JSONData = AMUtils.JSON.Parse(_www.downloadHandler.text)["custom_profile_data"].AsObject;
                                        ProfileServicesDataHandler.JSONData.Add("_in_user_id", UserID);
                                        ProfileServicesDataHandler.JSONData.Add("_in_version", "1.0.0");
                                        yield return SendProfile(submitSucces => { });
                                        }
                                    else
                                        ProfileServicesDataHandler.JSONData = AMUtils.JSON.Parse(_www.downloadHandler.text).AsObject;

                                    yield return RemoveProfile(a => {});

                                    yield return Logout();
                                    bool _loginDone = false;
                                    yield return Login(success => { _loginDone = success; }, UserID);
                                    if (_loginDone)
                                        yield return ProfileServicesClient.SendProfile(callback);

                                    yield break;
                                    }

                                if (_www.responseCode == 404)
                                    {
                                    yield return Logout();
                                    bool _loginDone = false;
                                    yield return Login(success => { _loginDone = success; }, UserID);
                                    if (_loginDone)
                                        yield return ProfileServicesClient.SendProfile(callback);

                                    yield break;
                                    }

                                callback(false);
                                }
                            }
                        }
                    else
                        yield return ProfileServicesClient.SendProfile(callback);
                    }
                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text.Contains("custom_profile_data"))
                        {
                        ProfileServicesDataHandler.JSONData = AMUtils.JSON.Parse(www.downloadHandler.text)["custom_profile_data"].AsObject;
                        ProfileServicesDataHandler.JSONData.Add("_in_user_id", UserID);
                        ProfileServicesDataHandler.JSONData.Add("_in_version", "1.0.0");
                        yield return SendProfile(submitSucces => { });
                        }
                    else
                        ProfileServicesDataHandler.JSONData = AMUtils.JSON.Parse(www.downloadHandler.text).AsObject;

                    callback(true);
                    }
                else
                    callback(false);
                }
            }

        // Метод, отправляющий новый профиль на сервис
        public static IEnumerator SendProfile(Action<bool> callback)
            {
            yield return WaitAMBuildParcer();

            if (string.IsNullOrEmpty((string)ProfileServicesDataHandler.JSONData["_in_user_id"]))
                {
                ProfileServicesDataHandler.JSONData.Add("_in_user_id",  UserID);
                ProfileServicesDataHandler.JSONData.Add("_in_version",  "1.0.0");
                }

            using (UnityWebRequest www = UnityWebRequest.Put(URL + PROFILES_API + PROFILES + MY, ProfileServicesDataHandler.JSONData.ToString()))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                yield return www.SendWebRequest();

                if (www.responseCode == 200)
                    {
                    ProfileServicesDataHandler.NeedToSend = false;
                    ProfileServicesDataHandler.JSONData.Add("_in_user_id",  AMUtils.JSON.Parse(www.downloadHandler.text)["_in_user_id"]);
                    callback(true);
                    }
                else if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Put(URL + PROFILES_API + PROFILES + MY, ProfileServicesDataHandler.JSONData.ToString()))
                            {
                            _www.method = "POST";
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();
                            if (_www.responseCode == 200)
                                {
                                ProfileServicesDataHandler.NeedToSend = false;
                                callback(true);
                                }
                            else if (_www.responseCode == 500)
                                callback(false);
                            }
                        }
                    }
                else
                    {
                    Debug.LogError("Data send failed " + www.responseCode + " " + www.downloadHandler.text);
                    Debug.LogError(Encoding.Default.GetString(www.uploadHandler.data));
                    callback(false);
                    }
                }
            }

        // Метод, обновляющий часть профиля на сервисе
        public static IEnumerator PatchProfile(string body, Action<bool> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Put(URL + PROFILES_API + PROFILES + MY, body))
                {
                www.method = "PATCH";
                www.uploadHandler.contentType = "application/json";
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                yield return www.SendWebRequest();

                if (www.responseCode == 200)
                    callback(true);
                else if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Put(URL + PROFILES_API + PROFILES + MY, body))
                            {
                            _www.method = "PATCH";
                            _www.uploadHandler.contentType = "application/json";
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();
                            if (_www.responseCode == 200)
                                callback(true);
                            else if (_www.responseCode == 500)
                                callback(false);
                            }
                        }
                    }
                else
                    {
                    Debug.LogError("Data send failed " + www.responseCode + " " + www.downloadHandler.text);
                    Debug.LogError(Encoding.Default.GetString(www.uploadHandler.data));
                    callback(false);
                    }
                }
            }

        // Метод, удаляющий профиль с сервиса
        public static IEnumerator RemoveProfile(Action<bool> callback)
            {
            yield return WaitAMBuildParcer();


            AMUtils.JSONObject newJsonData = new AMUtils.JSONObject();
            newJsonData.Add("PlayerRateMobile", 0);
            ProfileServicesDataHandler.JSONData.Add("PlayerRateMobile", 0);

            yield return PatchProfile(newJsonData.ToString(), a => {});

            yield return ProfileServicesClient.MoveRankPosition("rank" + GlobalStats.LeagueLeaderboardRank.ToString(), 0, (a, b) => { });


            using (UnityWebRequest www = UnityWebRequest.Delete(URL + PROFILES_API + PROFILES + MY))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 5;

                yield return www.SendWebRequest();
                if (www.responseCode == 200)
                    callback(true);
                else if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(success => { refreshDone = success; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Delete(URL + PROFILES_API + PROFILES + MY))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();
                            if (_www.responseCode == 200)
                                callback(true);
                            else
                                callback(false);
                            }
                        }
                    }
                else
                    {
                    callback(false);
                    }
                }
            }

        private static IEnumerator WaitAMBuildParcer()
            {
            while (!AMConfigsParser.AMBuildParamsInside._loaded) { yield return null; }
            yield break;
            }




        public static IEnumerator GetTime(Action<bool> callback, int timeout = 5)
            {

            using (UnityWebRequest _www = UnityWebRequest.Get("https://script.googleusercontent.com/macros/echo?user_content_key=YOUR_USER_CONTENT_KEY&lib=YOUR_SCRIPT_LIBRARY_ID"))
                {
                _www.timeout = timeout;
                yield return _www.SendWebRequest();

                if (!System.String.IsNullOrEmpty(_www.error) || _www.responseCode == 400 || _www.responseCode == 502)
                    {
                    callback(false);
                    yield break;
                    }
                if (String.IsNullOrEmpty(_www.downloadHandler.text))
                    {
                    callback(false);
                    yield break;
                    }

                ServerTime _ti = JsonUtility.FromJson<ServerTime>(JSON.Parse(_www.downloadHandler.text).ToString());
                try
                    {
                    AppTime.serverTime = new DateTime(_ti.year, _ti.month, _ti.day, _ti.hours, _ti.minutes, _ti.seconds);
                    callback(true);
                    }
                catch (ArgumentOutOfRangeException)
                    {
                    callback(false);
                    }
                }
            }






        public static IEnumerator GetMyPosition(string leaderboatdId, Action<int> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + LEADERBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + leaderboatdId + POSITIONS + MY))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });

                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + LEADERBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + leaderboatdId + POSITIONS + MY))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text == null) { callback(-1); yield break; }
                                callback(AMUtils.JSON.Parse(_www.downloadHandler.text)["position"].AsInt);

                                yield break;
                                }

                            if (_www.responseCode == 500)
                            callback(-1);
                            }
                        }
                    }

                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text == null)
                        {
                        callback(-1); yield break;
                        }
                    if (www.downloadHandler.text == "null")
                        {
                        callback(-1);
                        }
                    else
                        callback(AMUtils.JSON.Parse(www.downloadHandler.text)["position"].AsInt);

                    yield break;
                    }

                else
                    {
                    callback(-1);
                    }
                }
            }

        public static string MyId
            {
            get
                {
                return ProfileServicesDataHandler.JSONData["_in_user_id"];
                }
            }

        public static IEnumerator GetPositions(string leaderboatdId, int limit, int offset, Action<List<UserInfo>, int> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + LEADERBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + leaderboatdId +  POSITIONS + "?limit=" + limit + "&offset=" + offset))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + LEADERBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + leaderboatdId + POSITIONS + "?limit=" + limit + "&offset=" + offset))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text == null) { callback(null, 0); yield break;}
                                AMUtils.JSONArray  JsonIDs          = AMUtils.JSON.Parse(_www.downloadHandler.text)["items"].AsArray;
                                IEnumerator        JsonIDenum       = JsonIDs.GetEnumerator();
                                List<UserInfo>     IDs              = new List<UserInfo>();
                                int                totalUsers       = AMUtils.JSON.Parse(_www.downloadHandler.text)["total"].AsInt;
                                while (JsonIDenum.MoveNext())
                                    {
                                    var item = JsonIDenum.Current as AMUtils.JSONObject;
                                    UserInfo _userInfo = new UserInfo() { Id = item["id"], Position = item["position"], Rate = item["score"] };
                                    IDs.Add(_userInfo);
                                    }
                                callback(IDs, totalUsers);
                                yield break;
                                }

                            if (_www.responseCode == 500)
                                callback(null, 0);
                            }
                        }
                    }

                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text == null) { callback(null, 0); yield break;}
                    AMUtils.JSONArray  JsonIDs          = AMUtils.JSON.Parse(www.downloadHandler.text)["items"].AsArray;
                    IEnumerator        JsonIDenum       = JsonIDs.GetEnumerator();
                    List<UserInfo>     IDs              = new List<UserInfo>();
                    int                totalUsers       = AMUtils.JSON.Parse(www.downloadHandler.text)["total"].AsInt;
                    while (JsonIDenum.MoveNext())
                        {
                        var item = JsonIDenum.Current as AMUtils.JSONObject;
                        UserInfo _userInfo = new UserInfo() { Id = item["id"], Position = item["position"], Rate = item["score"] };
                        IDs.Add(_userInfo);
                        }
                    callback(IDs, totalUsers);

                    yield break;
                    }

                else
                    {
                    callback(null, 0);
                    }
                }
            }

        public static IEnumerator GetUserProfile(UserInfo userInfo, Action<UserInfo, bool> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + "/" + userInfo.Id))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + "/" + userInfo.Id))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text == null) { callback(null, true); yield break;}
                                AMUtils.JSONObject JsonProfile  = AMUtils.JSON.Parse(_www.downloadHandler.text).AsObject;
                                var base64Name                  = JsonProfile["PlayerName"];
                                byte[] b64Name                  = Convert.FromBase64String(base64Name);
                                userInfo.Name                   = Encoding.UTF8.GetString(b64Name);
                                userInfo.Rate                   = JsonProfile["PlayerRateMobile"];
                                userInfo.Vip                    = JsonProfile["PlayerVip"].AsBool;
                                userInfo.AvatarNum              = JsonProfile["avatarNumber"].AsInt;
                                callback(userInfo, true);
                                yield break;
                                }

                            if (_www.responseCode == 404)
                                callback(null, false);

                            if (_www.responseCode == 500)
                                {callback(null, true);}
                            }
                        }
                    }

                else if (www.responseCode == 404)
                    {
                    callback(null, false);
                    }

                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text == null) { callback(null, true); yield break;}
                    AMUtils.JSONObject JsonProfile  = AMUtils.JSON.Parse(www.downloadHandler.text).AsObject;

                    var base64Name                  = JsonProfile["PlayerName"];
                    byte[] b64Name;
                    try
                        {
                        b64Name                     = Convert.FromBase64String(base64Name);
                        }
                    catch (Exception)
                        {
                        callback(null, false);
                        yield break;
                        }
                    userInfo.Name                   = Encoding.UTF8.GetString(b64Name);
                    userInfo.Rate                   = JsonProfile["PlayerRateMobile"];
                    userInfo.Vip                    = JsonProfile["PlayerVip"].AsBool;
                    userInfo.AvatarNum              = JsonProfile["avatarNumber"].AsInt;
                    callback(userInfo, true);
                    yield break;
                    }

                else
                    {
                    callback(null, true);
                    }
                }
            }

        public static IEnumerator GetUserCompetitionInfo(string userId, Action<UserCompetitionInfo, bool> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + "/" + userId))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + "/" + userId))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text == null) { callback(null, true); yield break;}
                                AMUtils.JSONObject JsonProfile  = AMUtils.JSON.Parse(_www.downloadHandler.text).AsObject;
                                var base64Name                  = JsonProfile["PlayerName"];
                                byte[] b64Name                  = Convert.FromBase64String(base64Name);
                                UserCompetitionInfo userInfo    = new UserCompetitionInfo()
                                    {
                                    Name        = Encoding.UTF8.GetString(b64Name),
                                    Battle      = JsonProfile["CompetitionButtle"].AsInt,
                                    InCompetition = JsonProfile["InCompetition"].AsBool,
                                    AvatarNum   = JsonProfile["avatarNumber"].AsInt,
                                    id          = JsonProfile["_in_user_id"]
                                    };
                                callback(userInfo, true);
                                yield break;
                                }

                            if (_www.responseCode == 404)
                                callback(null, false);

                            if (_www.responseCode == 500)
                                {callback(null, true);}
                            }
                        }
                    }

                else if (www.responseCode == 404)
                    {
                    callback(null, false);
                    }

                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text == null) { callback(null, true); yield break;}
                    AMUtils.JSONObject JsonProfile  = AMUtils.JSON.Parse(www.downloadHandler.text).AsObject;

                    var base64Name                  = JsonProfile["PlayerName"];
                    byte[] b64Name;
                    try
                        {
                        b64Name                     = Convert.FromBase64String(base64Name);
                        }
                    catch (Exception)
                        {
                        callback(null, false);
                        yield break;
                        }
                    UserCompetitionInfo userInfo    = new UserCompetitionInfo()
                        {
                        Name        = Encoding.UTF8.GetString(b64Name),
                        Battle      = JsonProfile["CompetitionButtle"].AsInt,
                        InCompetition = JsonProfile["InCompetition"].AsBool,
                        AvatarNum   = JsonProfile["avatarNumber"].AsInt,
                        id          = JsonProfile["_in_user_id"]
                        };
                    callback(userInfo, true);
                    yield break;
                    }

                else
                    {
                    callback(null, true);
                    }
                }
            }

        public static IEnumerator GetUserGarage(string userId, Action<UserGarage, bool> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + "/" + userId))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + PROFILES + "/" + userId))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text == null) { callback(null, true); yield break; }
                                AMUtils.JSONObject JsonProfile  = AMUtils.JSON.Parse(_www.downloadHandler.text).AsObject;
                                var base64Name                  = JsonProfile["PlayerName"];
                                byte[] b64Name                  = Convert.FromBase64String(base64Name);
                                UserGarage userInfo             = new UserGarage()
                                    {
                                    Name          = Encoding.UTF8.GetString(b64Name),
                                    Vip           = JsonProfile["PlayerVip"].AsBool,
                                    Battles       = JsonProfile["BATTLE_NUMBER_PREFS_KEY"].AsInt,
                                    Wins          = JsonProfile["Wins"].AsInt,
                                    Bot           = JsonProfile["selectedBot"].AsInt,
                                    Id            = JsonProfile["_in_user_id"],
                                    AvatarNum     = JsonProfile["avatarNumber"].AsInt,
                                    Raiting       = JsonProfile["PlayerRateMobile"]
                                    };
                                userInfo.Armor = GetEquippedArmor(userInfo.Bot, JsonProfile["ITEM_EQUIPPED_ARRAYArmor"]);


                                userInfo.Weapon = GetEquippedWeapon(userInfo.Bot, JsonProfile["ITEM_EQUIPPED_ARRAYWeapon"]);

                                callback(userInfo, true);
                                yield break;
                                }

                            if (_www.responseCode == 404)
                                callback(null, false);

                            if (_www.responseCode == 500)
                                {callback(null, true);}
                            }
                        }
                    }

                else if (www.responseCode == 404)
                    {
                    callback(null, false);
                    }

                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text == null) { callback(null, true); yield break;}
                    AMUtils.JSONObject JsonProfile  = AMUtils.JSON.Parse(www.downloadHandler.text).AsObject;

                    var base64Name                  = JsonProfile["PlayerName"];
                    byte[] b64Name                  = Convert.FromBase64String(base64Name);
                    UserGarage userInfo             = new UserGarage()
                        {
                        Name          = Encoding.UTF8.GetString(b64Name),
                        Vip           = JsonProfile["PlayerVip"].AsBool,
                        Battles       = JsonProfile["BATTLE_NUMBER_PREFS_KEY"].AsInt,
                        Wins          = JsonProfile["Wins"].AsInt,
                        Bot           = JsonProfile["selectedBot"].AsInt,
                        Id            = JsonProfile["_in_user_id"],
                        AvatarNum     = JsonProfile["avatarNumber"].AsInt,
                        Raiting       = JsonProfile["PlayerRateMobile"]
                        };
                    userInfo.Armor = GetEquippedArmor(userInfo.Bot, JsonProfile["ITEM_EQUIPPED_ARRAYArmor"]);
                    userInfo.Weapon = GetEquippedWeapon(userInfo.Bot, JsonProfile["ITEM_EQUIPPED_ARRAYWeapon"]);

                    callback(userInfo, true);
                    yield break;
                    }

                else
                    {
                    callback(null, true);
                    }
                }
            }






        private static int GetEquippedArmor(int botId, string equippedArmorsMask)
            {
            int[] equipedMask = new int[2];
            if (String.IsNullOrEmpty(equippedArmorsMask))
                {
                return 0;
                }
            ByteArray byteArrayMask;
            try
                {
                byteArrayMask = JsonUtility.FromJson<ByteArray>(equippedArmorsMask);
                }
            catch (Exception)
                {
                byteArrayMask = JsonUtility.FromJson<ByteArray>(Encoding.UTF8.GetString(Convert.FromBase64String(equippedArmorsMask)));
                }
            BitArray ToBitA   = new BitArray(byteArrayMask.m_array);
            if (ToBitA.Length < 64) ToBitA.Length = 64;



            BitArray avaibleArmors = ItemsShopData.AvaliableArmors[BalanceJsonParser.RobotsStats.Where(r => r.Group != -1).ToList().FindIndex(_r => _r.Id == botId)];
            ToBitA        = ToBitA.And(avaibleArmors);


            ToBitA.CopyTo(equipedMask, 0);

            if (equipedMask[0] == 0 && equipedMask[1] == 0) return 0;
            if (equipedMask[0] == 0) return (int)Mathf.Log((uint)equipedMask[1], 2) + 32;
            return (int)Mathf.Log((uint)equipedMask[0], 2);
            }

        private static int GetEquippedWeapon(int botId, string equippedWeaponsMask)
            {
            int[] equipedMask = new int[2];

            if (string.IsNullOrEmpty(equippedWeaponsMask))
                {
                return 0;
                }

            ByteArray byteArrayMask;
            try
                {
                byteArrayMask = JsonUtility.FromJson<ByteArray>(equippedWeaponsMask);
                }
            catch (Exception)
                {
                byteArrayMask = JsonUtility.FromJson<ByteArray>(Encoding.UTF8.GetString(Convert.FromBase64String(equippedWeaponsMask)));
                }
            BitArray ToBitW   = new BitArray(byteArrayMask.m_array);
            if (ToBitW.Length < 64) ToBitW.Length = 64;

            BitArray avaibleWeapons = ItemsShopData.AvaliableWeapons[BalanceJsonParser.RobotsStats.Where(r => r.Group != -1).ToList().FindIndex(_r => _r.Id == botId)];
            ToBitW                  = ToBitW.And(avaibleWeapons);

            ToBitW.CopyTo(equipedMask, 0);

            if (equipedMask[0] == 0 && equipedMask[1] == 0) return 0;
            if (equipedMask[0] == 0) return (int)Mathf.Log((uint)equipedMask[1], 2) + 32;
            return (int)Mathf.Log((uint)equipedMask[0], 2);
            }




        public static IEnumerator GetRankPositions(string listboatdId, int limit, int offset, Action<List<UserInfo>, int> callback)
            {
            yield return WaitAMBuildParcer();

            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + LISTBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + listboatdId +  POSITIONS + "?limit=" + limit + "&offset=" + offset))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + LISTBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + listboatdId + POSITIONS + "?limit=" + limit + "&offset=" + offset))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text == null) { callback(null, 0); yield break;}
                                AMUtils.JSONArray  JsonIDs    = AMUtils.JSON.Parse(_www.downloadHandler.text)["items"].AsArray;
                                IEnumerator        JsonIDenum = JsonIDs.GetEnumerator();
                                List<UserInfo>     IDs        = new List<UserInfo>();
                                int                totalUsers = AMUtils.JSON.Parse(_www.downloadHandler.text)["total"].AsInt;
                                while (JsonIDenum.MoveNext())
                                    {
                                    var item = JsonIDenum.Current as AMUtils.JSONObject;
                                    UserInfo _userInfo = new UserInfo() { Id = item["entry_id"], Position = item["position"].AsInt};
                                        IDs.Add(_userInfo);
                                    }

                                callback(IDs, totalUsers);
                                yield break;
                                }

                            if (_www.responseCode == 500)
                                callback(null, 0);
                            }
                        }
                    }

                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text == null) { callback(null, 0); yield break;}
                    AMUtils.JSONArray  JsonIDs    = AMUtils.JSON.Parse(www.downloadHandler.text)["items"].AsArray;
                    IEnumerator        JsonIDenum = JsonIDs.GetEnumerator();
                    List<UserInfo>     IDs        = new List<UserInfo>();
                    int                totalUsers = AMUtils.JSON.Parse(www.downloadHandler.text)["total"].AsInt;
                    while (JsonIDenum.MoveNext())
                        {
                        var item = JsonIDenum.Current as AMUtils.JSONObject;
                        UserInfo _userInfo = new UserInfo() { Id = item["entry_id"], Position = item["position"].AsInt };
                        IDs.Add(_userInfo);
                        }

                    callback(IDs, totalUsers);
                    yield break;
                    }

                else
                    {
                    callback(null, 0);
                    }
                }
            }

        public static IEnumerator MoveRankPosition(string listboardId, int pos, Action<bool, int> callback)
            {
            yield return WaitAMBuildParcer();

            AMUtils.JSONObject JSONData = new AMUtils.JSONObject();
            JSONData.Add("position",  pos);

            using (UnityWebRequest www = UnityWebRequest.Put(URL + PROFILES_API + LISTBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + listboardId + POSITIONS + MOVE, JSONData.ToString()))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");
                www.method = "POST";

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });
                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Put(URL + PROFILES_API + LISTBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + listboardId + POSITIONS + MOVE, JSONData.ToString()))
                            {
                            _www.method = "POST";
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                callback(true, AMUtils.JSON.Parse(_www.downloadHandler.text)["position"].AsInt);
                                yield break;
                                }

                            if (_www.responseCode == 500)
                                callback(false, 0);
                            }
                        }
                    }

                else if (www.responseCode == 200)
                    {
                    callback(true, AMUtils.JSON.Parse(www.downloadHandler.text)["position"].AsInt);
                    yield break;
                    }

                else
                    {
                    callback(false, 0);
                    }
                }
            }

        public static IEnumerator GetRankPosition(string listboatdId, string userId, Action<int> callback)
            {
            yield return WaitAMBuildParcer();
            
            using (UnityWebRequest www = UnityWebRequest.Get(URL + PROFILES_API + LISTBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + listboatdId + POSITIONS + "/" + userId))
                {
                www.SetRequestHeader("Content-Type",  "application/json");
                www.SetRequestHeader("Authorization", "Token " + Token);
                www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                www.SetRequestHeader("version",       "1.0.0");

                www.timeout = 10;

                yield return www.SendWebRequest();

                // Если токен устарел, то запрашивается обновленный
                if (www.responseCode == 403)
                    {
                    bool refreshDone = false;
                    yield return RefreshSession(succsess => { refreshDone = succsess; });

                    if (refreshDone)
                        {
                        using (UnityWebRequest _www = UnityWebRequest.Get(URL + PROFILES_API + LISTBOARDS + ID + AMConfigsParser.AMBuildParamsInside.innerID + ":" + listboatdId + POSITIONS + "/" + userId))
                            {
                            _www.SetRequestHeader("Content-Type",  "application/json");
                            _www.SetRequestHeader("Authorization", "Token " + Token);
                            _www.SetRequestHeader("deviceID",      SystemInfo.deviceUniqueIdentifier);
                            _www.SetRequestHeader("application",   AMConfigsParser.AMBuildParamsInside.innerID);
                            _www.SetRequestHeader("version",       "1.0.0");

                            yield return _www.SendWebRequest();

                            if (_www.responseCode == 200)
                                {
                                if (_www.downloadHandler.text == null) { callback(0); yield break; }
                                callback(AMUtils.JSON.Parse(_www.downloadHandler.text)["position"].AsInt);
                                yield break;
                                }

                            if (_www.responseCode == 500)
                                callback(0);
                            }
                        }
                    }

                else if (www.responseCode == 200)
                    {
                    if (www.downloadHandler.text == null) { callback(0); yield break; }
                    callback(AMUtils.JSON.Parse(www.downloadHandler.text)["position"].AsInt);
                    yield break;
                    }

                else
                    {
                    callback(0);
                    }
                }
            }


        }
    }

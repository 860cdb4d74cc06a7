using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.PPrefs;
using UnityEngine.SocialPlatforms.Scoreoid;

namespace PriveLio
{
    /// <summary>
    /// Static entry point. The static constructor runs on first access of any member, so calling
    /// Init() is enough to set everything up.
    /// </summary>
    public static class Platform
    {
        static public readonly string PlatformAsset = "PlatformConfig/PriveLioPlatform";
        private static PlatformInfo _Info;
        /// <summary>
        /// PriveLio에서 사용하는 Platform 에 관한 설정값을 가지고 있는 ScriptableObject 에 접근하기 위한 PlatformInfo 입니다.
        /// </summary>
        static public PlatformInfo Info { get { return _Info; } }

        /// <summary>
        /// PriveLio 라이브러리에서 사용될 초기화용 GameObject 객체입니다.
        /// </summary>
        static public GameObject Holder { get { return Activator.Holder; } }
        /// <summary>
        /// 각 플레폼에서 제공하는 Leaderboard 정보를 담고있는 List 핸들입니다.
        /// </summary>
        static public List<UnityEngine.SocialPlatforms.Impl.Leaderboard> leaderboards;
        /// <summary>
        /// 각 플레폼에서 제공하는 Achievement 정보를 담고있는 List 핸들입니다.
        /// </summary>
        static public List<UnityEngine.SocialPlatforms.Impl.AchievementDescription> achievements;
        
        internal static bool _platformUIactivated;
        public static Wallet wallet;

        /// <summary>
        /// Activator.Initialize runs before PlatformInfo.Instance is read. Instance is null until a
        /// PlatformInfo has run Awake, and the leaderboard and achievement lists below are built
        /// from it.
        /// </summary>
        static Platform()
        {
            Activator.Initialize(PlatformAsset);

            _Info = PlatformInfo.Instance;
            
            leaderboards = Info.GetLeaderboards();
            achievements = Info.GetAchievementDescription();

            if (Info.showMediaRating)
            {
                PriveLio.BMTool.ShowMediaRating();
            }

            PriveLio.Wallet.Load();
        }

        /// <summary>
        /// Empty on purpose: calling it forces the static constructor to run.
        /// </summary>
        public static void Init()
        { }

        /// <summary>
        /// Plaform Service 를 초기화합니다. Unity의 Social Platform을 활용해서 구성 되어 있습니다.
        /// </summary>
        /// <param name="useGameCenter">이값은 App Delegate 가 iOS 에서만 Setting 되도록 처리하기 위해 추가 된 값으로
        /// iOS의 경우엔 game center를 통해 초기화를 진행하고, Android의 값엔 상관없이 Google Play를 통해 초기화를 진행합니다.</param>
        static public void InitSocialPlatform(bool useGameCenter,  System.Action<bool> authenticationResult = null)
        {
            // A second authentication is refused and logged, and authenticationResult is never
            // invoked.
            if (Social.localUser.authenticated)
            {
                Debug.LogError("PriveLio.Platform.InitSocialPlatform Error : User already Authenticated ");
                return;
            }
            bool isOffline = false;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                isOffline = true;
            }
            // An empty game ID selects the local PlayerPrefs leaderboard even when the device is
            // online.
            if (Platform.Info.scoreoidGAME_ID == string.Empty)
            {
                Debug.LogError("scoreoidGAME_ID is Not Set!, Using Offline Leaderboards");
                isOffline = true;
            }
            // Social.Active must be set before Authenticate, because Social.localUser comes from
            // the active platform.
            if (isOffline)
            {
                Social.Active = PPrefsSocialPlatform.Instance;
                Debug.Log("USE_LOCAL_LEADERBOARD");                    
            }
            else
            {
                Social.Active = ScoreoidSocialPlatform.Instance;
                Debug.Log("USE_SCOREOID");
            }
            

            Social.localUser.Authenticate(authenticationResult);
        }

        /// <summary>
        /// Social Platform 의 Leaderboards UI를 보여줍니다.
        /// </summary>
        static public void ShowLeaderboardUI(Action onClose = null)
        {
            if (onClose != null) PlatformUI.Instance.closeCallback = onClose;
            Social.ShowLeaderboardUI();
        }

        /// <summary>
        /// Social Platform 의 Achievements UI를 보여줍니다.
        /// </summary>
        static public void ShowAchievementUI(Action onClose = null)
        {
            if (onClose != null) PlatformUI.Instance.closeCallback = onClose;
            Social.ShowAchievementsUI();
        }

        /// <summary>
        /// 인앱결제 UI를 보여줍니다.
        /// </summary>
        /// <param name="onClose">UI가 Close 되었을 때 호출되는 callback 함수입니다.</param>
        static public void ShowStoreUI(Action onClose = null)
        {
            PlatformUI.Instance.ShowStoreUI(onClose);
        }

        static public bool IsUIActive()
        {
            // PlatformUI.Instance is only touched once the platform UI flag is set.
            if (_platformUIactivated)
            {
                return PlatformUI.Instance.IsActive();
            }
            return false;
        }

        /// <summary>
        /// Plaform Service 에서 사용하는 Alert UI를 보여줍니다.
        /// </summary>
        /// <param name="title">제목</param>
        /// <param name="message">내용</param>
        /// <param name="positiveButton">확인 버튼의 Text</param>
        /// <param name="negativeButton">취소 버튼의 Text</param>
        /// <param name="callback">결과를 반환받을 Action 입니다.</param>
        static public void SystemAlert(string title, string message, string positiveButton, string negativeButton = null, Action<bool> callback = null)
        {
            // Without a negative button, a single-button alert is shown and callback is never
            // invoked. Callers that need a result must pass negativeButton.
            if (negativeButton != null)
            {
                // Every text, including the button labels, is treated as a Locale key.
                EtceteraHelper.Instance.ShowAlert(
                    Locale.GetString(title),
                    Locale.GetString(message),
                    Locale.GetString(positiveButton),
                    Locale.GetString(negativeButton),
                    callback);
            }
            else
            {
                EtceteraHelper.Instance.ShowAlert(
                    Locale.GetString(title),
                    Locale.GetString(message),
                    Locale.GetString(positiveButton));
            }
        }

        /// <summary>
        /// Prompt를 보여줍니다.
        /// </summary>
        /// <param name="title">제목</param>
        /// <param name="message">내용</param>
        /// <param name="callback">Prompt 완료 되었을 때 호출되는 callback 함수입니다.</param>
        
        static public void SystemPrompt(string title, string message, string placeholder, Action<string> callback)
        {
            // The placeholder is passed as is and is not localized.
            EtceteraHelper.Instance.ShowPrompt(Locale.GetString(title), Locale.GetString(message), placeholder, callback);
        }    

        /// <summary>
        /// Invokes func only when it is non-null, so optional callbacks can be passed straight
        /// through.
        /// </summary>
        public static void SafeCallback<T>(System.Action<T> func, T param)
        {
            if (func != null)
            {
                func(param);
            }
        }
    }
}

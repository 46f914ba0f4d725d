namespace TelraTia.AgeGates
{
    using System;
    using System.Text;
    using TelraTia.AgeGates.Challenges;
    using TelraTia.AgeGates.Configurations;
    using TelraTia.AgeGates.Initialization;
    using TelraTia.AgeGates.UI;
    using UnityEngine;

    public class AgeGate : MonoBehaviour
    {
        public const string BIRTHYEAR_SAVE_KEY = "BIRTHYEAR";
        public const string UNDERAGE_SAVE_KEY = "UNDERAGE";
        private const eChallengeType DEFAULT_CHALLENGE_TYPE = eChallengeType.SEQUENCE;

        private static class LocalizationKeys
        {
            public const string FAILURE = "AGEGATE_FAIL";
            public const string RETRY = "AGEGATE_TRY";
            public const string SUCCESS = "AGEGATE_VALID";
        }

        public enum eChallengeType
        {
            DEFAULT,
            AGE,
            BIRTH_YEAR,
            MULTIPLICATION,
            SEQUENCE,
            SHAPE,
            CUSTOM_MIXED_AUDIENCE_GATE
        }

        public enum eResult
        {
            SUCCESS,
            FAILED,
            CANCELLED,
        }

        // ----------------------------------------------
        // Events
        // ----------------------------------------------
        public event Action<eResult> ResultReceived;

        // ----------------------------------------------
        // Inspector variables
        // ----------------------------------------------
        [SerializeField]
        private IAgeGateLabels m_Labels;

        [SerializeField]
        private eChallengeType m_ChallengeType = eChallengeType.SEQUENCE;

        [SerializeField]
        private bool m_SaveBirthYear = false;

        [SerializeField]
        private float m_MessageDisplayDelayDuration = 1.0f;

        [SerializeField]
        private bool m_ShowResultMessage = true;
        [SerializeField]
        private AgeGateViewUI m_AgeGateViewUI;

        [SerializeField]
        protected IAgeGateKeypad m_Keypad;
        [SerializeField]
        protected AgeGateEventSystemInitializer m_EventSystemInitializer;

        // ----------------------------------------------
        // Member variables
        // ----------------------------------------------
        private eResult m_Result = eResult.CANCELLED;
        private Timer m_WaitTimer = new Timer( 0.0f, true );

        protected AgeGateChallenge m_Challenge = null;
        protected AgeGateConfiguration m_Configuration;
        protected StringBuilder m_UserInput = new StringBuilder();

        // ----------------------------------------------
        // Properties
        // ----------------------------------------------
        public IAgeGateKeypad Keypad
        {
            get { return m_Keypad; }
            set { m_Keypad = value; }
        }

        public IAgeGateLabels Labels
        {
            get { return m_Labels; }
            set { m_Labels = value; }
        }

        public eChallengeType ChallengeType
        {
            get { return m_ChallengeType; }
            set { SetChallengeType( value ); }
        }

        public AgeGateChallenge Challenge
        {
            get { return m_Challenge; }
        }

        public int MaxRetryCount
        {
            get { return GetMaxRetryCount(); }
            set { SetMaxRetryCount( value ); }
        }

        public bool SaveBirthYear
        {
            get { return m_SaveBirthYear; }
            set { m_SaveBirthYear = value; }
        }

        public bool ShowResultMessage
        {
            get { return m_ShowResultMessage; }
            set { m_ShowResultMessage = value; }
        }

        // ----------------------------------------------
        // MonoBehaviour methods
        // ----------------------------------------------
        protected virtual void Awake()
        {
            m_Keypad = GetComponentInChildren<IAgeGateKeypad>( true );
            m_Labels = GetComponentInChildren<IAgeGateLabels>( true );

            AgeGateInitializer.ConfigurationUpdated += OnConfigurationUpdated;
            OnConfigurationUpdated( AgeGateInitializer.Configuration );

            // Set the challenge type last.
            if (m_Configuration != null)
            {
                SetChallengeType( m_Configuration.AgeGateChallengeType );
            }
            else
            {
                SetChallengeType(m_ChallengeType);
            }
        }

        protected virtual void OnDestroy()
        {
            AgeGateInitializer.ConfigurationUpdated -= OnConfigurationUpdated;
        }


        private void OnConfigurationUpdated( AgeGateConfiguration config )
        {
            if (config != null)
            {
                m_Configuration = config;
            }
        }

        private void OnDisable()
        {
            UnregisterDelegates();
        }

        private void OnEnable()
        {
            RegisterDelegates();
        }

        private void Update()
        {
            UpdateEditorInput();
            UpdateTimers();
        }

        // ----------------------------------------------
        // Public methods
        // ----------------------------------------------
        public static eChallengeType GetChallengeType( string name )
        {
            eChallengeType type = eChallengeType.DEFAULT;

            switch (name)
            {
                case "AGE": type = eChallengeType.AGE; break;
                case "BIRTH_YEAR": type = eChallengeType.BIRTH_YEAR; break;
                case "MULTIPLICATION": type = eChallengeType.MULTIPLICATION; break;
                case "SEQUENCE": type = eChallengeType.SEQUENCE; break;
                case "SHAPE": type = eChallengeType.SHAPE; break;
                case "CUSTOM_MIXED_AUDIENCE_GATE": type = eChallengeType.CUSTOM_MIXED_AUDIENCE_GATE; break;
            }

            return type;
        }

        public void CheckOverrideLocation(string location)
        {
            if(m_Configuration != null)
            {
                var overrideType = m_Configuration.GetLocationOverride( location );

                if (overrideType != m_ChallengeType)
                {
                    m_ChallengeType = overrideType;
                    SetChallengeType(m_ChallengeType);
                }
            }
        }

        // ----------------------------------------------
        // Protected methods
        // ----------------------------------------------

        [ContextMenu( "Clear User Input" )]
        public void ClearUserInput()
        {
            if (m_UserInput != null)
            {
                m_UserInput.Length = 0;
            }

            SetUserInputText( string.Empty );
        }

        protected string GetUserInput()
        {
            string userInput = string.Empty;

            if (m_UserInput != null)
            {
                userInput = m_UserInput.ToString();
            }

            return userInput;
        }

        protected void AttemptChallenge( string value )
        {
            if ((m_Challenge != null) && (string.IsNullOrEmpty( value ) == false))
            {
                m_Challenge.Attempt( value, OnChallengeResponseReceived );
            }
        }

        protected virtual void RegisterDelegates()
        {
            if (m_Keypad != null)
            {
                m_Keypad.ButtonReleased += OnButtonReleased;
                m_Keypad.OKButtonReleased += OnOkButtonPressed;
                m_Keypad.ResetInputButtonReleased += ClearUserInput;
            }
        }

        private void OnOkButtonPressed()
        {
            AttemptChallenge( GetUserInput() );
        }

        protected virtual void UnregisterDelegates()
        {
            if (m_Keypad != null)
            {
                m_Keypad.ButtonReleased -= OnButtonReleased;
                m_Keypad.OKButtonReleased -= OnOkButtonPressed;
                m_Keypad.ResetInputButtonReleased -= ClearUserInput;
            }
        }
     
        protected virtual void UpdateTimers()
        {
            if (m_WaitTimer != null)
            {
                m_WaitTimer.Update();
            }
        }

        protected virtual void OnChallengeFailed()
        {
            m_Result = eResult.FAILED;

            DisplayMessage( LocalizationKeys.FAILURE,
                                () => { SignalResult(); } );
        }

        protected virtual void OnChallengeRetry()
        {
            DisplayMessage( LocalizationKeys.RETRY,
                                () => { InitializeChallenge(); } );
        }

        protected virtual void OnChallengeSucceeded()
        {
            m_Result = eResult.SUCCESS;

            DisplayMessage( LocalizationKeys.SUCCESS,
                                () => { SignalResult(); } );
        }

        protected virtual void OnButtonReleased( string value )
        {
            if ((string.IsNullOrEmpty( value ) == false) && CanAppendToInput())
            {
                m_UserInput.Append( value );

                string userInput = GetUserInput();

                // Only update the user's input if it is not empty.
                if (string.IsNullOrEmpty( userInput ) == false)
                {
                    SetUserInputText( userInput );

                    if (m_Challenge.ChallengeOnButtonPress)
                    {
                        AttemptChallenge( userInput );
                    }
                }
            }
        }

        protected virtual void Backspace()
        {
            if (m_UserInput.Length > 0)
            {
                --m_UserInput.Length;

                string userInput = GetUserInput();

                SetUserInputText( userInput );
            }
        }

        protected void SetUserInputText( string value )
        {
            if (m_Labels != null)
            {
                m_Labels.UserInput = value;
            }
        }

        protected void LockKeypad()
        {
            SetKeypadInteractable( false );
        }

        protected void UnlockKeypad()
        {
            SetKeypadInteractable( true );
        }

        protected bool CanAppendToInput()
        {
            return (m_Challenge.MaxInputLength < 0) || (GetUserInput().Length < m_Challenge.MaxInputLength);
        }

        // ----------------------------------------------
        // Private methods
        // ----------------------------------------------
        private AgeGateChallenge CreateChallenge( eChallengeType type )
        {
            AgeGateChallenge challenge = null;

            switch (type)
            {
                case eChallengeType.AGE:
                    challenge = new MixedAudienceChallenge();
                    var mixedAudienceChallenge = (MixedAudienceChallenge)challenge;
                    if (m_Configuration != null)
                    {
                        mixedAudienceChallenge.MaxAge = m_Configuration.MaximumAge;
                        mixedAudienceChallenge.MinAge = m_Configuration.MinimumAge;
                    }
                    break;

                case eChallengeType.BIRTH_YEAR:
                    challenge = new BirthYearChallenge();
                    var birthyearChallenge = (BirthYearChallenge)challenge;
                    birthyearChallenge.MixedAudienceChallenge = m_SaveBirthYear;
                    if(m_Configuration != null)
                    {
                        birthyearChallenge.AdultAge = Landano.Advertisements.AdvertisementHelper.AdulthoodAge();
                        birthyearChallenge.MaxAge = m_Configuration.MaximumAge;
                        birthyearChallenge.MinAge = m_Configuration.MinimumAge;
                    }
                    break;

                case eChallengeType.MULTIPLICATION:
                    challenge = new MultiplicationChallenge();
                    break;

                case eChallengeType.SHAPE:
                    challenge = new ShapeChallenge(m_AgeGateViewUI);
                    break;

                default:
                    challenge = new SequenceChallenge();
                    break;
            }

            return challenge;
        }

        private void DisplayMessage( string messageKey, params Action[] actions )
        {
            LockKeypad();

            if (ShowResultMessage)
            {
                ClearUserInput();

                var message = AgeGateUtilities.GetLocalizedString( messageKey );
                SetUserInputText( message );
            }

            Action onDone = null;

            if (actions != null)
            {
                for (int i = 0; i < actions.Length; ++i)
                {
                    onDone += actions[i];
                }
            }
            StartWaitTimer( m_MessageDisplayDelayDuration, onDone );
        }

        private int GetMaxRetryCount()
        {
            int count = 0;

            if (m_Challenge != null)
            {
                count = m_Challenge.MaxRetryCount;
            }

            return count;
        }

        private void InitializeChallenge()
        {
            if (m_Challenge != null)
            {
                m_Challenge.Reset();

                if (m_Keypad != null)
                {
                    m_Keypad.EnableOkButton = m_Challenge.EnableOkButton;

                    m_Keypad.EnableResetInputButton = m_Challenge.EnableResetInputButton;
                }

                SetChallengePromptText( m_Challenge.Prompt );
                SetTitleText( m_Challenge.Title );
            }

            ClearUserInput();
            UnlockKeypad();
        }

        private void OnChallengeResponseReceived( AgeGateChallenge.eResponse response )
        {
            switch (response)
            {
                case AgeGateChallenge.eResponse.FAIL: OnChallengeFailed(); break;
                case AgeGateChallenge.eResponse.SUCCESS: OnChallengeSucceeded(); break;
                case AgeGateChallenge.eResponse.RETRY: OnChallengeRetry(); break;
            }
        }

        private void SetChallenge( AgeGateChallenge challenge )
        {
            m_Challenge = challenge;
            ClearUserInput();
        }

        private void SetChallengePromptText( string value )
        {
            if (m_Labels != null)
            {
                m_Labels.ChallengePrompt = value;
            }
        }

        private void SetChallengeType( eChallengeType type )
        {
            m_ChallengeType = type;
            m_Challenge = CreateChallenge( m_ChallengeType );

            InitializeChallenge();
        }

        private void SetKeypadInteractable( bool isInteractable )
        {
            if (m_Keypad != null)
            {
                m_Keypad.IsInteractable = isInteractable;
            }
        }

        private void SetMaxRetryCount( int value )
        {
            if (m_Challenge != null)
            {
                m_Challenge.MaxRetryCount = value;
            }
        }

        private void SetTitleText( string value )
        {
            if (m_Labels != null)
            {
                m_Labels.Title = value;
            }
        }

        private void SignalResult()
        {
            if (ResultReceived != null)
            {
                ResultReceived( m_Result );
            }
        }

        private void StartWaitTimer( float duration, Action onDone )
        {
            if ((m_WaitTimer != null) && (onDone != null))
            {
                m_WaitTimer.m_OnDone = new Timer.OnDone( onDone );
                m_WaitTimer.Start( duration );
            }
        }

        private void UpdateEditorInput()
        {
#if UNITY_EDITOR
            if (Input.GetKeyDown( KeyCode.KeypadEnter ) ||
                Input.GetKeyDown( KeyCode.Return ))
            {
                OnOkButtonPressed();
            }
            else if (Input.GetKeyDown( KeyCode.Backspace ))
            {
                ClearUserInput();
            }
#endif
        }
    }
}

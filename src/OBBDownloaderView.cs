/*
 * Gates entry to a target scene on the permissions listed in ListOfRequiredPermissions. It shows
 * localized native pop-ups and asks again when the player refuses. Awake picks the strings for the
 * system language, then either shows a one-time explanation pop-up or starts the
 * RequestPermissions coroutine. That coroutine asks for each permission in turn and waits for the
 * result callback before calling CheckPermissions. The pop-up cancel callback drives the next
 * step: request again, or quit once the second round has been refused. After the first round ends,
 * LateUpdate re-checks every frame and loads the scene, destroying this object, as soon as the
 * permissions are granted.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Requests the required permissions, then continues to the targeted view.
/// </summary>
public class OBBDownloaderView : MonoBehaviour, INativePopupListener
{
    #region Constants
    /// <summary>
    /// Fallback used by LocalizeStrings when the system language has no entry in STRINGS, so
    /// STRINGS must always keep an English table.
    /// </summary>
    private const SystemLanguage DEFAULT_LANG = SystemLanguage.English;

    // String constants.
    private const string INITIAL_EXPLANATION_KEY      = "INITIAL_EXPLANATION_KEY";
    /// <summary>
    /// Each of these four keys must be present in every language table, because LocalizeStrings
    /// indexes the tables directly and a missing key throws KeyNotFoundException.
    /// </summary>
    private const string PERMISSIONS_TITLE_KEY        = "PERMISSION_DENIED_POPUP_TITLE";
    /// <summary>
    /// Read into m_GoToSettingsMessage, the text shown once the player has been asked twice.
    /// </summary>
    private const string PERMISSION_DENIED_POPUP_FULL_MESSAGE = "PERMISSION_DENIED_POPUP_FULL_MESSAGE";
    /// <summary>
    /// Read into m_JustificationMessage, the explanation shown before the first request and after
    /// the first refusal.
    /// </summary>
    private const string PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE = "PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE";
    private const string PERMISSIONS_CONFIRM_BUTTON_KEY = "PERMISSIONS_CONFIRM_BUTTON_KEY";

    /// <summary>
    /// Loaded as "Scenes/" + this value; the serialized m_TargetedView starts with it and can be
    /// overridden in the Inspector.
    /// </summary>
    private const string DEFAULT_TARGET_VIEW = "AppLauncher";

    //Localised strings.
    private static readonly Dictionary<string, string> STRINGS_EN = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Not All Required Permissions Are Enabled" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   ,  "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "The application cannot run without the necessary permissions enabled. Please go to the application settings on your device and enable these permissions." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "The application cannot run without the necessary permissions enabled.\n" +
            "\n" +
            "This app requires the storage permission to secure the in-app purchases that can be made within it."
        }
    };

    /// <summary>
    /// The button label is looked up per language like the other texts, since not every table uses
    /// the same label.
    /// </summary>
    private static readonly Dictionary<string, string> STRINGS_FR = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Toutes les autorisations requises ne sont pas activées" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   ,  "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "L'application ne peut fonctionner si les autorisations requises ne sont pas activées. Veuillez vous rendre dans les paramètres de l'application de votre appareil et activer ces autorisations." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "L'application ne peut fonctionner si les autorisations requises ne sont pas activées.\n" +
            "\n" +
            "Cette application requiert une autorisation de stockage afin de sécuriser les achats intégrés pouvant y être effectués."
        }
    };

    private static readonly Dictionary<string, string> STRINGS_ES = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "No están activados todos los permisos requeridos" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   ,  "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "La aplicación no puede funcionar sin activar los permisos necesarios. Ve a los ajustes de aplicaciones de tu dispositivo y activa estos permisos." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "La aplicación no puede funcionar sin activar los permisos necesarios.\n" +
            "\n" +
            "Esta aplicación requiere un permiso de almacenamiento para asegurar las compras que se realicen dentro de la aplicación."
        }
    };

    private static readonly Dictionary<string, string> STRINGS_PT = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Faltam algumas permissões necessárias" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   , "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "Não é possível executar o aplicativo sem as permissões necessárias ativadas. Acesse as configurações do aplicativo no dispositivo e ative essas permissões." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "Não é possível executar o aplicativo sem as permissões necessárias ativadas.\n" +
            "\n" +
            "Este aplicativo exige a permissão de armazenamento para garantir que as compras no aplicativo possam ser feitas nele."
        }
    };

    /// <summary>
    /// Shared by both the Chinese and ChineseSimplified entries in STRINGS.
    /// </summary>
    private static readonly Dictionary<string, string> STRINGS_ZH = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            ,  "还有必要的许可未启动。" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   ,  "确定" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "若不启动必要的许可，该应用将无法运行。请前往您设备的应用设定来启动这些许可。" },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "若不启动必要的许可，该应用将无法运行。\n" +
            "\n" +
            "为了使该软件能够进行安全地的软件内购买，需要启动内存许可。"
        }
    };

    /// <summary>
    /// Used only for ChineseTraditional.
    /// </summary>
    private static readonly Dictionary<string, string> STRINGS_ZH_HANT = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            ,  "並非所有所需權限都已啟用" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   ,  "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "本應用程式需要在所需權限都已啟用的狀態下才能進行。請至您裝置中的應用程式設定中啟用這些權限。" },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "本應用程式需要在所需權限都已啟用的狀態下才能進行。\n" +
            "\n" +
            "本應用程式需存取權限，以確保能在遊戲內進行購買。"
        }
    };

    private static readonly Dictionary<string, string> STRINGS_IT = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Non tutte le autorizzazioni richieste sono abilitate" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   ,  "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "L’applicazione non può funzionare se non vengono abilitate le autorizzazioni necessarie. Apri le impostazioni dell’applicazione sul tuo dispositivo e abilita queste autorizzazioni." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "L’applicazione non può funzionare se non vengono abilitate le autorizzazioni necessarie.\n" +
            "\n" +
            "Questa app richiede l’autorizzazione all’accesso alla memoria in modo da garantire gli acquisti che possono essere eseguiti nell’app."
        }
    };

    private static readonly Dictionary<string, string> STRINGS_DE = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Nicht alle erforderlichen Berechtigungen wurden aktiviert" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   , "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "Ohne die Aktivierung der erforderlichen Berechtigungen kann diese Applikation nicht benutzt werden. Bitte überprüfe die Einstellungen der Applikation auf deinem Gerät und aktiviere diese Berechtigungen." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "Ohne die Aktivierung der erforderlichen Berechtigungen kann diese Applikation nicht benutzt werden.\n" +
            "\n" +
            "Diese App benötigt die Speicherberechtigung zur Abwicklung von In-App-Käufen."
        }
    };

    private static readonly Dictionary<string, string> STRINGS_RU = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Включены не все необходимые разрешения" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   , "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "Приложение не может быть запущено без необходимых разрешений. Включите эти разрешения в параметрах приложения на устройстве." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "Приложение не может быть запущено без необходимых разрешений.\n" +
            "\n" +
            "Данному приложению требуется доступ к хранилищу для защиты возможных покупок."
        }
    };

    private static readonly Dictionary<string, string> STRINGS_TR = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Gereken Tüm İzinler Etkinleştirilmedi" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   , "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "Uygulama gerekli izinler etkinleştirilmeden çalıştırılamaz. Lütfen cihazındaki uygulama ayarlarına giderek bu izinleri etkinleştir." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "Uygulama gerekli izinler etkinleştirilmeden çalıştırılamaz.\n" +
            "\n" +
            "Uygulama içi satın almaları koruma altına almak için depolamaya izin verilmesi gerekiyor."
        }
    };

    private static readonly Dictionary<string, string> STRINGS_SV = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Alla nödvändiga behörigheter är inte aktiverade" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   , "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "Applikationen kan inte köras utan att nödvändiga behörigheter är aktiverade. Gå till appens inställningar på enheten och aktivera dessa behörigheter." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "Applikationen kan inte köras utan att nödvändiga behörigheter är aktiverade.\n" +
            "\n" +
            "Denna app kräver lagringsbehörighet för att säkra köp som kan göras inuti appen."
        }
    };

    private static readonly Dictionary<string, string> STRINGS_NL = new Dictionary<string, string>()
    {
        { PERMISSIONS_TITLE_KEY            , "Niet alle vereiste toestemmingen zijn ingeschakeld" },
        { PERMISSIONS_CONFIRM_BUTTON_KEY   , "OK" },
        { PERMISSION_DENIED_POPUP_FULL_MESSAGE, "De applicatie werkt niet zonder de vereiste toestemmingen. Ga naar de applicatie-instellingen op je toestel en schakel de toestemmingen in." },
        {
            PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE,
            "De applicatie werkt niet zonder de vereiste toestemmingen.\n" +
            "\n" +
            "Deze app vereist toestemming voor opslag om de in-app-aankopen die hierin gemaakt kunnen worden te beveiligen."
        }
    };

    // Map of language to localized strings.
    private static readonly Dictionary<SystemLanguage, Dictionary<string, string>> STRINGS = new Dictionary<SystemLanguage, Dictionary<string, string>>()
    {
        { SystemLanguage.English,    STRINGS_EN},
        { SystemLanguage.French,     STRINGS_FR},
        { SystemLanguage.Spanish,    STRINGS_ES},
        { SystemLanguage.Portuguese, STRINGS_PT},
        { SystemLanguage.Chinese,    STRINGS_ZH},
        { SystemLanguage.ChineseSimplified,  STRINGS_ZH},
        { SystemLanguage.ChineseTraditional, STRINGS_ZH_HANT},
        { SystemLanguage.Italian,    STRINGS_IT},
        { SystemLanguage.German,     STRINGS_DE},
        { SystemLanguage.Russian,    STRINGS_RU},
        { SystemLanguage.Turkish,    STRINGS_TR},
        { SystemLanguage.Swedish,    STRINGS_SV},
        { SystemLanguage.Dutch,      STRINGS_NL},
    };
    #endregion // Constants

    #region Private members
    // Permissions.
    public List<Permissions.eMediaType> ListOfRequiredPermissions = new List<Permissions.eMediaType>
	{
		Permissions.eMediaType.STORAGE
	};

    /// <summary>
    /// These four texts are set once by LocalizeStrings during Awake and read by every pop-up call.
    /// </summary>
    private string m_PermissionsTitle       = string.Empty;
    private string m_JustificationMessage   = string.Empty;
    private string m_GoToSettingsMessage    = string.Empty;
    private string m_PermissionsOk          = string.Empty;
    /// <summary>
    /// True while a request is outstanding; RequestPermissions sets it before each request and
    /// spins until OnRequestPermissionsResult clears it.
    /// </summary>
    private bool m_Processing               = false;
    /// <summary>
    /// Set the first time a denial pop-up is shown; afterwards CheckPermissions re-shows only the
    /// settings message, and only once m_AskedPermissionsTwice is true, while
    /// ContinueToTargetedView shows nothing.
    /// </summary>
    private bool m_ConfirmationPopup        = false;
    /// <summary>
    /// Once true, the next OnNativePopupCancel quits the app instead of asking again; it also
    /// switches the denial text to the settings message.
    /// </summary>
    private bool m_AskedPermissionsTwice    = false;

    // Internal processing.
    [SerializeField]
    private string m_TargetedView = DEFAULT_TARGET_VIEW;
    /// <summary>
    /// Set by CheckPermissions at the end of each request round; while true, LateUpdate calls
    /// ContinueToTargetedView every frame, so permissions granted later still lead into the target
    /// scene.
    /// </summary>
    private bool m_AllPermissionPromptsAsked    = false;
    #endregion // Private members

    #region Unity methods
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected virtual void Awake()
    {
        // Ensure this persists.
        DontDestroyOnLoad(gameObject);

        // Get the local info.
        LocalizeStrings();

        // Permissions.
        // Should we show the initial explanation pop-up?
        if (!Permissions.AreRequiredPermissionsGranted() && SaveManager.Instance.Load(INITIAL_EXPLANATION_KEY, true))
        {
            // Inform the player as to why they need to enable access to external storage.
            Utils.ShowNativePopup(m_PermissionsTitle, m_JustificationMessage, m_PermissionsOk, null, gameObject, false);
        }
        else
        {
            // Reached when permissions are already granted or the explanation was dismissed on an
            // earlier launch; marking this as the second round means a refusal now brings the
            // settings message and then quitting.
            m_AskedPermissionsTwice = true;
            // Started by name, so the string must match the coroutine method; OnNativePopupCancel
            // starts it the same way.
            StartCoroutine("RequestPermissions");
        }
    }

    /// <summary>
    /// Requests the permissions.
    /// </summary>
    /// <returns>The permissions.</returns>
    protected virtual IEnumerator RequestPermissions()
    {
		// With permissions already granted no request is made, and CheckPermissions continues
		// straight to the target scene.
		if (false == Permissions.AreRequiredPermissionsGranted())
		{
			// Requests go one at a time: the next permission is not asked for until the previous
			// result has arrived.
			foreach(Permissions.eMediaType requiredPermission in ListOfRequiredPermissions)
			{
				// Reset for each permission so the wait below blocks again.
				m_Processing = true;

				// The callback is addressed by this GameObject's name and a method name; the
				// string must stay equal to OnRequestPermissionsResult, the method that clears
				// m_Processing.
				Permissions.RequestPermission(requiredPermission, gameObject.name, "OnRequestPermissionsResult");

				while (m_Processing)
				{
					// Waits one physics step at a time; the coroutine stays here until the result
					// callback has cleared m_Processing.
					yield return new WaitForFixedUpdate();
				}
			}
		}

        // Runs after every round, whether or not any request was made.
        CheckPermissions();
    }

    /// <summary>
    /// Called when the result of a permission request is received.
    /// </summary>
    protected virtual void OnRequestPermissionsResult()
    {
        // Cease requesting permissions.
        m_Processing = false;

    }

    /// <summary>
    /// Update items and visuals based on the permissions etc.
    /// </summary>
    protected virtual void CheckPermissions()
    {
        // Indicate that all of the permission prompts have answered as they will fail if the player selects that they never want to be asked again.
        m_AllPermissionPromptsAsked = true;

        // Have we got the required permissions?
        if (true == Permissions.AreRequiredPermissionsGranted())
        {
            ContinueToTargetedView();
        }
        else 
        {
            // The permissions weren't granted, so show the confirmation pop-up if it hasn't been shown yet.
            if (!m_ConfirmationPopup)
            {
                m_ConfirmationPopup = true;
                // Example: on a first launch the first refusal shows the justification text again,
                // since m_AskedPermissionsTwice is still false; on a later launch, where Awake set
                // it to true, the settings text appears instead.
                Utils.ShowNativePopup(m_PermissionsTitle, m_AskedPermissionsTwice ? m_GoToSettingsMessage : m_JustificationMessage, m_PermissionsOk, null, gameObject, false);
            }
            else if (m_AskedPermissionsTwice)
            {
                // Second refusal after the first denial pop-up: the settings text is shown, and
                // dismissing it then quits through OnNativePopupCancel.
                Utils.ShowNativePopup(m_PermissionsTitle, m_GoToSettingsMessage, m_PermissionsOk, null, gameObject, false);
            }
        }
    }

    /// <summary>
    /// Lates the update.
    /// </summary>
    protected virtual void LateUpdate()
    {
        // Enabled only after CheckPermissions has run, so no scene load is attempted while the
        // first request round is still pending.
        if (m_AllPermissionPromptsAsked)
        {
            ContinueToTargetedView();
        }
    }

    protected virtual void ContinueToTargetedView()
    {
        if (Permissions.AreRequiredPermissionsGranted())
        {
            // Cleared first so LateUpdate stops calling this method while the scene load is
            // pending.
            m_AllPermissionPromptsAsked = false;
            // Single mode replaces the loaded scenes; a scene at this path must be included in the
            // build.
            SceneManager.LoadScene("Scenes/" + m_TargetedView, LoadSceneMode.Single);
            // Awake marked this object DontDestroyOnLoad, so it would outlive the scene switch
            // unless destroyed here.
            Destroy(gameObject);
        }
        else if (false == m_ConfirmationPopup)
        {
            // Set before showing, so this fallback pop-up appears at most once.
            m_ConfirmationPopup = true;

            Utils.ShowNativePopup(m_PermissionsTitle, m_GoToSettingsMessage, m_PermissionsOk, null, gameObject, true);
        }
    }
    #endregion // Unity methods

    #region INativePopupListener
    /// <summary>
    /// Receives the native popup "other" button message.
    /// </summary>
    /// <param name="message">Message.</param>
    public virtual void OnNativePopupOtherButton(string message)
    {
    }

    /// <summary>
    /// Receives the native popup cancel message.
    /// </summary>
    /// <param name="message">Message.</param>
    public virtual void OnNativePopupCancel(string message)
    {
        // Should we show the initial explanation pop-up?
        if (SaveManager.Instance.Load(INITIAL_EXPLANATION_KEY, true))
        {
            // Persisting false means the explanation pop-up in Awake is skipped on every later
            // launch.
            SaveManager.Instance.Save(INITIAL_EXPLANATION_KEY, false);

            // First request round after the explanation; m_AskedPermissionsTwice stays false, so
            // one more refusal is allowed before quitting.
            StartCoroutine("RequestPermissions");
        }
        else if (m_AskedPermissionsTwice)
        {
            // Terminate the app as there is no point of continueing as they don't have the required permissions.
            Application.Quit();
        }
        else
        {
            // Example: explanation dismissed, first request refused, justification pop-up
            // dismissed; this starts the second and last round, after which a refusal and another
            // dismissal reach Application.Quit.
            m_AskedPermissionsTwice = true;
            StartCoroutine("RequestPermissions");
        }
    }
    #endregion // INativePopupListener

    #region Private methods
    /// <summary>
    /// Localize strings based on the system language.
    /// </summary>
    private void LocalizeStrings()
    {
        // Get the local info.
        SystemLanguage lang = Application.systemLanguage;

        // Have we localised strings for this language?
        if (!STRINGS.ContainsKey(lang))
        {
            // Any language without a table, including SystemLanguage.Unknown, falls back to
            // English.
            lang = DEFAULT_LANG;
        }

        // Set the local info.
        m_PermissionsTitle      = STRINGS[lang][PERMISSIONS_TITLE_KEY];
        m_PermissionsOk         = STRINGS[lang][PERMISSIONS_CONFIRM_BUTTON_KEY];
        // The general permissions text becomes the settings message.
        m_GoToSettingsMessage   = STRINGS[lang][PERMISSION_DENIED_POPUP_FULL_MESSAGE];
        // The storage-specific text becomes the justification message shown with the initial
        // pop-up and after the first refusal.
        m_JustificationMessage  = STRINGS[lang][PERMISSION_DENIED_POPUP_FULL_STORAGE_MESSAGE];
    }
    #endregion // Private methods
}

/*
 * Static helpers shared across screens: dialogs, store and menu navigation chosen by screen ratio
 * and device class, fitting a model to a box collider, reserving checkmark anchors, loading icons,
 * a non-negative modulo, reflective telemetry calls and in-game unloading. GoToMainMenu sets
 * m_ShouldUnloadInGame and UnloadInGame clears it, which links the two calls.
 */
using System.Collections.Generic;
using UnityEngine;

using TelraTia.PackDefinitionModule;

using TelraTia.BelnoTra.Views.Dialogs;

using TelraTia.VideoResources;
using System.Reflection;

public class GenericFunctions : MonoBehaviour
{
  public static bool m_ShouldUnloadInGame = false;

  public static void ShowNoWifiPopup() {
    GenericFunctions.ShowLocalizedMessageBox( "NO_INTERNET_POPUP_MSG" );
  }
  
  /// <summary>
  /// When isLocalized is true, keys are passed through for the dialog to translate. Otherwise only
  /// the confirm and cancel labels are translated here, and the message is shown as given.
  /// </summary>
  public static void ShowMessageBox( string message, bool isLocalized = false, bool useBelnoTraMessageBox = true,
    System.Action onConfirmed = null, System.Action onCancelled = null )
  {
    if ( useBelnoTraMessageBox )
    {
      DialogBuilder builder = new DialogBuilder();

      builder.IsLocalized = isLocalized;

      builder.ConfirmButtonText = isLocalized ? "CONFIRM_BUTTON_MSG" : LocalizationManager.Instance.GetLocalizedString( "CONFIRM_BUTTON_MSG" );;

      builder.MessageText = message;
      if ( onConfirmed != null ) {
        builder.Confirmed += onConfirmed;
      } else {
        // With no callback, confirming fires the flow's CLOSE action.
        builder.Confirmed += TriggerCloseFlowAction;
      }

      if ( onCancelled != null ) {
        // A cancel button appears only when a cancel callback is given.
        builder.Cancelled += onCancelled;
        builder.CancelButtonText = isLocalized ? "CANCEL_BUTTON_MSG" : LocalizationManager.Instance.GetLocalizedString( "CANCEL_BUTTON_MSG" );
      }

      builder.ShowDialog();
    }
    else
    {
      // The flow popup path passes only the message text, under the MessageBoxText key.
      Dictionary< string, object > paramaters = new Dictionary<string, object>();
      paramaters.Add( "MessageBoxText", message );
      FlowManager.Instance.TriggerAction( "GO_TO_MESSAGE_BOX_POPUP", paramaters );
    }
  }

  public static void ShowMessageBox( List<string> messages, string separator = "\n", string title = "" ) {

    DialogBuilder builder = new DialogBuilder();

    builder.IsLocalized = false;
    builder.TitleText = LocalizationManager.Instance.GetLocalizedString( title );
    builder.ConfirmButtonText = LocalizationManager.Instance.GetLocalizedString( "CONFIRM_BUTTON_MSG" );
    string allMessages = string.Empty;
    if ( messages.Count > 0 ) {
      // Each entry is translated and joined with the separator; ["A","B"] with "\n" gives the
      // translation of A, a newline, then the translation of B. An empty list gives an empty
      // message.
      allMessages = LocalizationManager.Instance.GetLocalizedString( messages[0] );
      for ( int i = 1; i < messages.Count; i++ ) {
        allMessages = allMessages + separator + LocalizationManager.Instance.GetLocalizedString( messages[i] );
      }
    }

    builder.MessageText = allMessages;

    builder.Confirmed += TriggerCloseFlowAction;

    builder.ShowDialog();
  }

  public static void ShowLocalizedMessageBox( string message, bool useBelnoTraMessageBox = true, 
    System.Action onConfirmed = null, System.Action onCancelled = null )
  {
    GenericFunctions.ShowMessageBox( message, true, useBelnoTraMessageBox, onConfirmed, onCancelled );
  }

  public static void GoToStorePopup( string itemId )
  {
    Dictionary< string, object > parameters = new Dictionary<string, object>();

    // The popup receives both the pack that contains the item and the item id.
    parameters.Add( "Product", PackDefinition.Instance.GetPackForItem( itemId ) );
    parameters.Add( "Item", itemId );

    FlowManager.Instance.TriggerAction( "GO_TO_STORE_AS_POPUP", parameters );

    Telemetry.IAP_Store_Served( itemId ); // Sent here because even if the player doesn't open the popup
  }                                       // he's still seeing the store when he opens it.

  public static void ResizeToFitCollider( GameObject objectToResize, BoxCollider anchorBoxCollider )
  {
    // Bounds start at the object's position with zero size, so the origin is always included.
    // Inactive children's renderers count too.
    Bounds bounds = new Bounds( objectToResize.transform.position, Vector3.zero );
    foreach( Renderer renderer in objectToResize.GetComponentsInChildren<Renderer>( true ) )
    {
      bounds.Encapsulate( renderer.bounds );
    }

    float resizefactor;
    // The larger dimension decides the factor. Bounds of 4×2 with a collider 2 wide give 0.5, and
    // x and y scale equally while z is kept.
    if( bounds.size.x > bounds.size.y )
    {
      resizefactor = anchorBoxCollider.bounds.size.x / bounds.size.x;
    }
    else
    {
      resizefactor = anchorBoxCollider.bounds.size.y / bounds.size.y;
    }

    objectToResize.transform.localScale = new Vector3( objectToResize.transform.localScale.x * resizefactor, 
                                                       objectToResize.transform.localScale.y * resizefactor, 
                                                       objectToResize.transform.localScale.z );

    // Shifts the pre-scale bounds centre onto the collider's position. The z term sets the
    // object's z to the collider's z.
    objectToResize.transform.position -= ( new Vector3( bounds.center.x, bounds.center.y, objectToResize.transform.position.z ) - anchorBoxCollider.transform.position );
  }

  public static Transform GetAvailableIconAnchor( PreviewWindowIcon.eIconType iconType, Transform[] anchors )
  {
    PreviewWindowCheckmarkAnchor anchor = null;
    foreach( Transform transform in anchors )
    {
      anchor = transform.GetComponent<PreviewWindowCheckmarkAnchor>();
      // The first free anchor of the requested type is marked in use and returned; null with a
      // warning means none were left.
      if( anchor != null && anchor.m_AnchorIconType == iconType && !anchor.m_InUse )
      {
        anchor.m_InUse = true;
        return transform;
      }
    }
    Debug.LogWarning("Style That preview window has run out of checkmark anchors.");
    return null;
  }

  public static GameObject CreateIcon( string prefabPath, Transform parent )
  {
    GameObject iconPrefab = Resources.Load( prefabPath ) as GameObject;
    // If the prefab fails to load or the parent is null, the loaded prefab itself, or null, is
    // returned rather than a new instance.
    if( iconPrefab != null && parent != null )
    {
      iconPrefab = GameObject.Instantiate( iconPrefab );
      Vector3 tmpScale = iconPrefab.transform.localScale;
      iconPrefab.transform.parent = parent;
      // Reparenting can alter localScale, so the prefab's scale is restored after it.
      iconPrefab.transform.localScale = tmpScale;
      iconPrefab.transform.localPosition = Vector3.zero;
    }
    return iconPrefab;
  }

  #region Math Functions
  /// <summary>
  /// Adds mod until n is non-negative, then takes the remainder; -7 mod 3 goes -4, -1, 2 and
  /// returns 2. mod must be positive.
  /// </summary>
  public static int Modulo( int n, int mod )
  {
    while( n < 0 )
    {
      n += mod;
    }

    return ( n % mod );
  }
#endregion

#region Telemetry Functions

  public static void TelemetryInvoke( string functionName, params string[] args )
  {
    // Looks up a public static Telemetry method by name; the name and the number of string
    // arguments must match an existing overload.
    typeof( Telemetry ).InvokeMember( functionName,
                                             BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, 
                                             args );
  }
#endregion

  #region Screen Ratio Functions

  public static GameEnums.eScreenRatio ScreenRatio() {
    int width = Screen.width;
    int height = Screen.height;
    // Width over height: 1920×1080 is about 1.78 (16:9), 960×640 is 1.5 (3:2), and 1024×768 is
    // about 1.33 (4:3). Portrait sizes fall below 1 and count as 4:3.
    float ratio = (float)width / height;
    
    if(ratio >= 1.775f)
    {
      return GameEnums.eScreenRatio.iPhone_16_9;
    }
    else if(ratio >= 1.5f)
    {
      return GameEnums.eScreenRatio.iPhone_3_2;
    }
    else
    {
      return GameEnums.eScreenRatio.iPad_4_3;
    }
  }
  #endregion

  #region Cross Platform Flow Functions

  public static void GoToGallery()
  {
    if(ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9)
    {
      FlowManager.Instance.TriggerAction( "GO_TO_GALLERY_IPHONE" );
    }
    else
    {
      FlowManager.Instance.TriggerAction( "GO_TO_GALLERY" );
    }
  }

  public static void GoToMainMenu() {

    // Set before navigating, so the main menu can know that in-game content is waiting to be
    // unloaded.
    m_ShouldUnloadInGame = true;

    if ( GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9 ) 
    {
      if ( HardwareManager.Instance.IsLowEndDevice() ) {
        FlowManager.Instance.TriggerAction( "GO_TO_MAIN_MENU_IPHONE_LOW_END" );
      }
      else {
        FlowManager.Instance.TriggerAction( "GO_TO_MAIN_MENU_IPHONE" );
      }
    }
    else
    {
      if ( HardwareManager.Instance.IsLowEndDevice() ) {
        FlowManager.Instance.TriggerAction( "GO_TO_MAIN_MENU_LOW_END" );
      }
      else {
        FlowManager.Instance.TriggerAction( "GO_TO_MAIN_MENU" );
      }
    }
  }

  public static void TriggerCloseFlowAction() {
    FlowManager.Instance.TriggerAction( "CLOSE" );
  }
  #endregion

  #region Other Functions

  public static void UnloadInGame()
  {
    // Clears the flag first. The hand steps run only when a hand controller exists, while the
    // controllers and the game UI are always unloaded.
    m_ShouldUnloadInGame = false;

    if(PersistantObjectManager.Instance.HandController != null)
    {
      PersistantObjectManager.Instance.HandController.UnloadHand();
      PersistantObjectManager.Instance.HandController.ResetNailIndex();
    }
    PersistantObjectManager.Instance.UnloadControllers();
    PersistantObjectManager.Instance.UnloadGameUI( true );
  }
  
  public static RenderTexture Texture2DToRenderTexture( Texture2D texture )
  {
    // The texture has the source's size and no depth buffer; the caller must release it.
    RenderTexture renderTexture = texture != null ? new RenderTexture( texture.width, texture.height, 0 ) : null;

    Graphics.Blit( texture, renderTexture );
    return renderTexture;
  }
  #endregion
}

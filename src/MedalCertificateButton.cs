using UnityEngine;

/// <summary>
/// Action ui button for the medal certificate
/// </summary>
public class MedalCertificateButton : ActionUIButton
{
}

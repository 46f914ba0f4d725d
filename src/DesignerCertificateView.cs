/*
 * Shows the player's current title text and matching medal, read from the challenge manager on
 * start, then plays the signature clip.
 */
using UnityEngine;

public class DesignerCertificateView : View
{
    public LocalizedText m_DesignerTitle;

    public Medal m_Medal;

    public AudioClip m_SignatureAudio;

    protected override void Start()
    {
        base.Start();
        this.RefreshDesignerTitle();
        AudioManager.Instance.PlaySFX(this.m_SignatureAudio);
    }

    /// <summary>
    /// Reads the manager on every call, so calling it again shows a changed title.
    /// </summary>
    public void RefreshDesignerTitle()
    {
        this.m_DesignerTitle.SetKey(ChallengeManager.Instance.GetPlayerTitleLocalizedKey());
        this.m_Medal.SetSpritesByPlayerTitle(ChallengeManager.Instance.GetPlayerTitle());
    }
}

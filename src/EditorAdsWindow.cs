using UnityEngine;
using UnityEngine.UI;

public class EditorAdsWindow : PriviRio.UI.WindowView
{
    [SerializeField]
    private Text m_text;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        m_text.text = EditorAdsPresenters.strAdsType;
    }

    /// <summary>
    /// Each button closes the window after sending its simulated outcome code: 0 for quit, 1 for
    /// close and 2 for click.
    /// </summary>
    private void OnBtnQuitClick()
    {
        EditorAdsPresenters.SimulateAdsEvent(0);
        EditorAdsPresenters.CloseEditorAds();
    }

    protected override void OnBtnCloseClick()
    {
        EditorAdsPresenters.SimulateAdsEvent(1);
        EditorAdsPresenters.CloseEditorAds();
    }

    private void OnBtnClickClick()
    {
        EditorAdsPresenters.SimulateAdsEvent(2);
        EditorAdsPresenters.CloseEditorAds();
    }
}

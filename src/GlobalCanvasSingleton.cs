using UnityEngine;

/// <summary>
/// stores important references to UI elements that are 'static' and can be equipped to all global elements.
/// </summary>
public class GlobalCanvasSingleton : Singleton<GlobalCanvasSingleton>
{
    private UIMessageBox m_uiMessageBox;
    public UIMessageBox UIMessageBox { get { return m_uiMessageBox; } }

    protected override void Awake()
    {
        m_uiMessageBox = GetComponentInChildren<UIMessageBox>();
        base.Awake();
    }
}

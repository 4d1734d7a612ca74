/*
 * Keeps a product id and a visible flag, passes buy and restore taps to ASE_InApp, and turns the
 * store's string answers into calls of two virtual result handlers. SetProductId has to run before
 * a purchase, because it both sets the id that OnConfirm sends and gives ASE_InApp this object's
 * name, which the InAppEvent answers are addressed by. Subclasses override Open, Close and the
 * handlers; the base versions only set the flag or do nothing.
 */
using UnityEngine;

/// <summary>
/// Base of the purchase popups: its visible state, its buy/restore/close buttons, and the store
/// calls through ASE_InApp, whose answers come back as InAppEvent messages.
/// </summary>
public class InAppPopupBase : MonoBehaviour
{
    public UIButton m_menuBtn;
    public UIButton m_buyBtn;
    public UIButton m_restoreBtn;
    public UIButton m_closeBtn;

    protected string m_sProductId = "";

    bool m_bVisible = false;

    public void SetProductId(string sProductId)
    {
        m_sProductId = sProductId;
        // ASE_InApp keeps this name to address its InAppEvent answers, so renaming the object
        // afterwards leaves it pointing at the old name.
        ASE_InApp.SetGameObjectName(gameObject.name);
    }

    public bool IsVisible()
    {
        return m_bVisible;
    }

    public virtual void Open()
    {
        m_bVisible = true;
    }

    public virtual void Close()
    {
        m_bVisible = false;
    }

    public virtual void OnMenu()
    {
        Open();
    }

    public virtual void OnConfirm()
    {
        ASE_InApp.Buy(m_sProductId);
    }

    public virtual void OnRestore()
    {
        ASE_InApp.Restore();
    }

    public virtual void OnTransactionEnded(bool bOk)
    {
    }

    public virtual void OnRestoreCompletedTransactionEnded(bool bOk)
    {
    }

    void InAppEvent(string sData)
    {
        // An event number outside the four cases calls no handler.
        switch ((ASE_InApp.InAppEvent)ASE_Tools.GetDataEvent(sData))
        {
            case ASE_InApp.InAppEvent.TRANSACTION_SUCCEEDED:
                OnTransactionEnded(true);
                break;
            case ASE_InApp.InAppEvent.TRANSACTION_FAILED:
                OnTransactionEnded(false);
                break;
            case ASE_InApp.InAppEvent.RESTORE_SUCCEEDED:
                OnRestoreCompletedTransactionEnded(true);
                break;
            case ASE_InApp.InAppEvent.RESTORE_FAILED:
                OnRestoreCompletedTransactionEnded(false);
                break;
        }
    }

    public void DisablePopupButtons()
    {
        SetPopupButtonsState(UIButton.CONTROL_STATE.DISABLED);
    }

    public void EnablePopupButtons()
    {
        SetPopupButtonsState(UIButton.CONTROL_STATE.NORMAL);
    }

    void SetPopupButtonsState(UIButton.CONTROL_STATE state)
    {
        // m_menuBtn is not in this list and keeps its state; buttons left unset are skipped.
        foreach (UIButton btn in new UIButton[] { m_buyBtn, m_restoreBtn, m_closeBtn })
            if (btn != null)
                btn.SetControlState(state);
    }

    protected virtual void OnDestroy()
    {
    }
}

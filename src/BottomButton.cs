/*
 * Bottom tab bar buttons that share one static selected tab. In SampleScene, Start selects the
 * MINE button; in SceneMap it selects MAP unless a live button is already selected. The other tabs
 * play the normal state, and while the "manager_tut" pref is false they are greyed out and locked
 * until OnEnableImg runs. OnClick moves the selection, tells the active scene's controller which
 * tab was chosen, runs the tab's own action and logs a click event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cat_Wars;

public class BottomButton : MonoBehaviour
{
    /// <summary>
    /// The selected button, shared by all instances. OnClick calls anim on it before reassigning
    /// it, so Start must have set it before any click.
    /// </summary>
    public static BottomButton current;
    public enum TAB
    {
        MANAGER, CHEST, MINE, RESET, MAP
    }
    public TAB buttonType;
    public Animator anim;
    /// <summary>
    /// While false, OnClick only shows the Day 4 message and returns.
    /// </summary>
    private bool canClick = true;
    public Image iconTab;

    void Start()
    {
        if (SceneManager.GetActiveScene().name == "SampleScene")
        {
            if (buttonType == TAB.MINE)
            {
                current = this;
                // Starts the select state 30% of the way into its normalized time rather than from
                // the beginning.
                current.anim.Play("select", 0, 0.3f);
                canClick = true;
            }
            else
            {
                // Normalized time 1 jumps straight to the end of the normal state.
                anim.Play("normal", 0, 1);
                bool stt = Constant.GetBoolPref("manager_tut", false);
                if (!stt)
                {
                    canClick = false;
                    iconTab.color = new Color32(100, 100, 100, 255);
                }
            }
        }
        else if (SceneManager.GetActiveScene().name == "SceneMap")
        {
            // Unity's == treats a destroyed button as null, so a button left over from an earlier
            // scene does not block MAP from taking the selection.
            if (current == null && buttonType == TAB.MAP)
            {
                current = this;
            }
            if (current == this)
            {
                current.anim.Play("select", 0, 0.3f);
                canClick = true;
                // Only the selected button reports its tab here, so the map scene opens on that
                // content.
                MapScene.instance.OnChangeScene(buttonType);
            }
            else
            {
                anim.Play("normal", 0, 1);
                bool stt = Constant.GetBoolPref("manager_tut", false);
                if (!stt)
                {
                    canClick = false;
                    iconTab.color = new Color32(100, 100, 100, 255);
                }
            }
        }
    }

    public void OnEnableImg()
    {
        canClick = true;
        iconTab.color = Color.white;
    }

    public void OnClick()
    {
        if (!canClick)
        {
            GameManager.instance.ShowMessage("This feature will open on Day 4");
            return;
        }
        // Clicking the tab that is already selected skips the switch, animation and sound, but
        // still runs OnButtonClick and logging.
        if (current != this)
        {
            current.anim.Play("normal");
            current = this;
            current.anim.Play("select");
            if (SceneManager.GetActiveScene().name == "SceneMap")
            {
                MapScene.instance.OnChangeScene(buttonType);
            }
            else
            {
                GameManager.instance.OnChangeScene(buttonType);
            }
            SoundManager.PlaySound("click");
        }
        // By this point current is always this button, so this runs the clicked tab's action.
        current.OnButtonClick();
        // MINE has no case, so clicking it logs nothing.
        switch (buttonType)
        {
            case TAB.CHEST:
                ObdetecControl.LogEvent("Click the treasure button", "210000");
                break;
            case TAB.MANAGER:
                ObdetecControl.LogEvent("Click the manager information system button", "209000");
                break;
            case TAB.MAP:
                ObdetecControl.LogEvent("Click the map button", "213000");
                break;
            case TAB.RESET:
                ObdetecControl.LogEvent("Click the release button", "212000");
                break;

        }
    }

    /// <summary>
    /// Only MINE has an action; the other cases do nothing.
    /// </summary>
    public void OnButtonClick()
    {
        switch (buttonType)
        {
            case TAB.CHEST:
                break;
            case TAB.MANAGER:
                break;
            case TAB.MAP:
                break;
            case TAB.MINE:
                OnMineClick();
                break;
            case TAB.RESET:
                break;
        }
    }

    void OnMineClick()
    {
        // When a monster event is pending, mineID indexes listMine and the mine scrolls to the
        // event's roomID.
        if (GameManager.instance.MonsterEvent != null)
        {
            int id = GameManager.instance.MonsterEvent.roomID;
            GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].MoveToRoomIndex(id);
        }
    }
}

/*
 * Drives the menu and in-game panels. Each open method activates a panel's GameObject and sets its
 * Animator's isOpen bool to true. Each close method only sets that bool to false. A few methods
 * also reach the shared dealer.Manager, either to pick the setup panel on retry or to stop play on
 * pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class anim : MonoBehaviour {
    public Animator pausePanelController;
    public GameObject pausePanel;
    public Animator descriptionPanelController;
    public Animator settingPanelController;
    public Animator overPanelController;
    public GameObject settingPanel;
    public GameObject gamePanel;
    public GameObject welcomePanel;
    public GameObject overPanel;
    public GameObject descriptionPanel;
    public Animator appSettingPanelController;
    public GameObject appSettingPanel;
    public Animator bugFeedBackPanelController;
    public GameObject bugFeedBackPanel;
    public InputField InputField;
    public GameObject AIsettingPanel;
    public Animator AIsettingPanelController;
    public Scrollbar scrollbar;
    /// <summary>
    /// Hides the GameObject this component is on. The close methods never call SetActive(false)
    /// themselves, so a closed panel stays active until this runs.
    /// </summary>
    public void end()
    {
        gameObject.SetActive(false);
    }
    public void closePanel()
    {
        settingPanelController.SetBool("isOpen", false);
    }
    public void openPanel()
    {
        // Activation comes before SetBool because an Animator on an inactive object does not run,
        // so the opening transition would not play.
        settingPanel.SetActive(true);
        settingPanelController.SetBool("isOpen", true);
    }
    public void openGamePanel()
    {
        gamePanel.SetActive(true);
        overPanel.SetActive(false);
    }
    public void closeGamePanel()
    {
        gamePanel.SetActive(false);
    }
    /// <summary>
    /// Returns to the welcome screen. The over and pause panels are animated shut through their
    /// Animators rather than deactivated here.
    /// </summary>
    public void back()
    {
        welcomePanel.SetActive(true);
        gamePanel.SetActive(false);
        settingPanel.SetActive(false);
        overPanelController.SetBool("isOpen", false);
        pausePanelController.SetBool("isOpen", false);
    }
    public void retry()
    {
        gamePanel.SetActive(false);
        // isPVE selects the setup panel: false reopens the two-player card-count settings, and
        // true reopens the computer-opponent settings.
        if (!dealer.Manager.isPVE)
        {
            settingPanel.SetActive(true);
            settingPanelController.SetBool("isOpen", true);

        }

        else
        {
            AIsettingPanel.SetActive(true);
            AIsettingPanelController.SetBool("isOpen", true);

        }

        overPanelController.SetBool("isOpen", false);
        pausePanelController.SetBool("isOpen", false);
    }
    public void descriptrion()
    {
        descriptionPanel.SetActive(true);
        descriptionPanelController.SetBool("isOpen", true);
    }

    public void closeDescription()
    {
        descriptionPanelController.SetBool("isOpen", false);
    }

    public void openAppSettingPanel()
    {
        appSettingPanel.SetActive(true);
        appSettingPanelController.SetBool("isOpen", true);
        // Resets the scrollbar to its end value 1 each time the panel opens.
        scrollbar.value = 1;
    }

    public void closeAppSettingPanel()
    {
        appSettingPanelController.SetBool("isOpen", false);
    }
    public void openBugFeedBackPanel()
    {
        bugFeedBackPanel.SetActive(true);
        bugFeedBackPanelController.SetBool("isOpen", true);
    }
     
    public void closeBugFeedBackPanel()
    {
        bugFeedBackPanelController.SetBool("isOpen", false);
    }
    public void clear()
    {
        InputField.text = string.Empty;
    }
    public void openAIsettingPanel()
    {
        AIsettingPanel.SetActive(true);
        AIsettingPanelController.SetBool("isOpen", true);
    }
    public void closeAIsettingPanel()
    {
        AIsettingPanelController.SetBool("isOpen", false);
    }
    public void openPausePanel()
    {
        pausePanel.SetActive(true);
        pausePanelController.SetBool("isOpen",true);
        // Clearing isPlay stops dealer.FixedUpdate from advancing the deal timer, dealing or
        // letting the computer press.
        dealer.Manager.isPlay = false;
    }
}

/*
 * Runs the first-launch tutorial as an ordered list of BriefingTask children under
 * m_parentOfTasks. Init either goes straight to EndBriefing when the PlayerPrefs flag says the
 * tutorial was already shown, or locks normal game input and activates the first task. Each task
 * calls NextTask when it completes, which activates the next child in hierarchy order. After the
 * last task, EndBriefing unlocks input, stores the flag, destroys the task parent and raises
 * OnBriefingCompleted. Awake reads build settings from XML resources and puts the hero name into
 * two labels.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class BriefingController : Singleton<BriefingController>
{
    #region Fields

    /// <summary>
    /// Starts as an empty lambda so the Invoke in EndBriefing works with no subscribers.
    /// </summary>
    public System.Action OnBriefingCompleted = () => { };

    [HideInInspector]
    public Dictionary<string, string> m_settings = new Dictionary<string, string>();

    public Transform m_parentOfTasks;
    public GuiMiniGamePanelController m_guiMiniGamePanelController;
    public GameObject m_briefingGestureRecognizers;
    public UIDraggablePanel[] m_weaponDraggablePanels;
    public UIButtonMessage[] m_disableButtonsWhenActiveBriefing;
    public UILabel m_brief1Label;
    public UILabel m_brief5Label;

    private bool m_wasBriefing;
    private int m_currentTaskIndex;
    private BriefingTask m_currentTask;
    private List<BriefingTask> m_tasks = new List<BriefingTask>();

    #endregion Fields

    #region Properties

    public bool wasBriefing
    {
        get
        {
            return m_wasBriefing;
        }
    }

    #endregion Properties

    #region Methods

    private void Awake()
    {
        // The first file clears the map and the second adds to it. A name present in both files
        // makes Dictionary.Add throw, and "nameHero" must exist in one of them or the label lines
        // below throw.
        LoadParameters("BuildSettings/Settings");
        LoadParameters("BuildSettings/SettingsKeys", false);

        m_brief1Label.text = "TRY " + m_settings["nameHero"].ToUpper() + "'S STRENGTH.";

        m_brief5Label.text = m_settings["nameHero"].ToUpper() + " FAINTED. PUSH ON";

        // -1 so that the first NextTask call lands on index 0.
        m_currentTaskIndex = -1;

        enabled = false;

        m_wasBriefing = PlayerPrefs.GetInt("WasBriefing", 0) == 1;

        // Child order in the hierarchy is the task order; a child without a BriefingTask component
        // adds a null entry.
        for (int i = 0; i < m_parentOfTasks.childCount; i++)
        {
            BriefingTask task = m_parentOfTasks.GetChild(i).GetComponent<BriefingTask>();
            m_tasks.Add(task);
        }
    }

    /// <summary>
    /// загружаем настройки билда
    /// </summary>
    /// <param name="pathFile"></param>
    private void LoadParameters(string pathFile,bool needClear=true)
    {
        if (needClear) m_settings.Clear();
        // Читаем загруженный контент для последующей работы
        TextAsset content = (TextAsset)Resources.Load(pathFile, typeof(TextAsset));
        XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(content.text));
        if (reader != null)
        {
            // With no resolver, the reader does not fetch external entities or DTDs.
            reader.XmlResolver = null;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Each element with a name attribute becomes one entry. An element with a name
                    // but no value attribute stores null, and elements without a name are skipped.
                    string settingName = reader.GetAttribute("name");
                    string settingValue;
                    if (settingName != null)
                    {
                        settingValue = reader.GetAttribute("value");

                        m_settings.Add(settingName, settingValue);
                    }
                }
            }
            // Обязательно закрываем ресурс
            reader.Close();
        }
        reader = null;
    }

    public void Init()
    {
        if (m_wasBriefing)
        {
            EndBriefing();
        }
        else
        {
            SetEnableBriefing(true);
            NextTask();
        }
    }

    public void SetEnableBriefing(bool _enabled)
    {
        // Each listed input, store, money-bar, ragdoll, drag-panel and button switch is set to the
        // opposite of the flag. Passing false forces all of them on rather than restoring earlier
        // states.
        InputController.Instance.m_inputRecognizers.SetActive(!_enabled);
        m_guiMiniGamePanelController.SetDisableInBriefing(_enabled);
        StoreController.Instance.SetEnabledStore(!_enabled);
        MoneyBar.Instance.clickEnabled = !_enabled;

        InputController.Instance.isRagdollControlEnabled = !_enabled;
        foreach (var drag in m_weaponDraggablePanels)
        {
            drag.enabled = !_enabled;
        }
        foreach (var button in m_disableButtonsWhenActiveBriefing)
        {
            button.enabled = !_enabled;
        }
    }

    public void EndBriefing()
    {
        // The flag is set before the callback so subscribers reading wasBriefing see true.
        // Destroying the parent removes every remaining task object, and each task's OnDestroy
        // re-enables its colliders.
        this.m_wasBriefing = true;
        SetEnableBriefing(false);
        PlayerPrefs.SetInt("WasBriefing", 1);
        GameObject.Destroy(m_parentOfTasks.gameObject);
        this.OnBriefingCompleted.Invoke();
    }

    public void NextTask()
    {
        m_currentTaskIndex++;
        // With 5 tasks, the calls with index 0–4 activate a task, and the sixth call reports
        // completion through FlurryController and ends the briefing. The previous task is not
        // deactivated here; BriefingTask.Complete does that before calling.
        if (m_currentTaskIndex < m_tasks.Count)
        {
            m_currentTask = m_tasks[m_currentTaskIndex];
            m_currentTask.gameObject.SetActive(true);
        }
        else
        {
            Singleton<FlurryController>.Instance.TutorialCompleted();
            EndBriefing();
        }
    }

    #endregion Methods
}

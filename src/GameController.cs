/*
 * Switches between the kicking game and mini-games behind a screen fade, and pauses through
 * Time.timeScale. SetGameType disables input and fades the back screen in. The fade's finish
 * callback, OnShowedBackscreen, sets up the new mode and schedules the fade-out 0.4 s later.
 * OnHiddenBackscreen then re-enables input. Mini-game controllers are collected in Awake, keyed by
 * GameObject name.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameController : Singleton<GameController> {

	public enum				GameState {
		GS_PLAY,
		GS_PAUSE
	}
	private GameState m_gameState;
	public GameState State {
		get {
			return m_gameState;
		}
	}

	public enum				GameType {
		GT_KICKING,
		GT_RAGDOLL
	}
	private GameType m_gameType;
	public GameType Type {
		get {
			return m_gameType;
		}
	}

	private bool			isGoToState;

	private UICamera		uiCamera;

	/// <summary>
	/// Names must be unique, because Dictionary.Add throws on a duplicate key.
	/// </summary>
	void Awake() {
		MiniGameController[] miniGameControllers = FindObjectsOfType(typeof(MiniGameController)) as MiniGameController[];
		foreach (MiniGameController miniGameController in miniGameControllers) {
			m_miniGameControllers.Add(miniGameController.name, miniGameController);
		}
		m_currentMiniGameController = null;

	}

	void Start () {
		m_gameType = GameType.GT_KICKING;

		isGoToState = false;

		uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<UICamera>();
	}

	public TweenColor backScreenTweenColor;
	public GuiPopupWindowMiniGame popupWinodwMiniGame;

	public Collider[] kickGameGUIColliders;
	public UIWidget[] kickGameGUIWidgets;

	public GuiTimer gameTimer;

	public JointObject jointObject;
	
	private MiniGameController m_currentMiniGameController;

	private Dictionary<string, MiniGameController> m_miniGameControllers = new Dictionary<string, MiniGameController>();

	/// <summary>
	/// Acts only on an actual change. m_gameType is set at once, before the fade ends, so InitGame
	/// reads the new mode in the callback. The ragdoll case requires a controller named "ragdoll".
	/// </summary>
	public void SetGameType(GameType type) {
		if (m_gameType != type) {
			isGoToState = true;

			InputController.Instance.enabled = false;
			
			backScreenTweenColor.gameObject.SetActive(true);
			backScreenTweenColor.Play(true);
			// The tween calls this method by name when it finishes, which continues the
			// transition.
			backScreenTweenColor.callWhenFinished = "OnShowedBackscreen";
			
			StoreController.Instance.HideStore(true);
			

			switch (type) {
				case GameType.GT_KICKING:
					EventManager.NotifyChangedMiniGame(string.Empty);
					break;

				case GameType.GT_RAGDOLL:
					m_currentMiniGameController = m_miniGameControllers["ragdoll"];
					EventManager.NotifyChangedMiniGame("ragdoll");
					break;
			}
			
			// Every mini-game turns off weapon and ragdoll input; InitGame turns them back on for
			// the kicking game.
			if (type != GameType.GT_KICKING) {
				InputController.Instance.isWeaponControlEnabled = false;
				InputController.Instance.isRagdollControlEnabled = false;
			}
			
			m_gameType = type;
		}
	}

	public void EnableFallWeapon() {
		SetGameType(GameType.GT_RAGDOLL);
	}


	private void OnShowedBackscreen() {
		Invoke ("BackScreenOutPlay", 0.4f);

		InitGame(m_gameType);
	}

	private void BackScreenOutPlay() {
		backScreenTweenColor.Play(false);
		backScreenTweenColor.callWhenFinished = "OnHiddenBackscreen";
	}

	private void OnHiddenBackscreen() {
		InputController.Instance.enabled = true;
	}

	/// <summary>
	/// On return to kicking, this leaves the mini-game whose controller was stored when entering
	/// it, then forgets that controller.
	/// </summary>
	private void InitGame(GameType gameType) {
		popupWinodwMiniGame.CloseWindow();

		switch (gameType) {
			case GameType.GT_KICKING:
			{
				SetActiveByArray(kickGameGUIColliders, kickGameGUIWidgets, true);

				InputController.Instance.isWeaponControlEnabled = true;
				InputController.Instance.isRagdollControlEnabled = true;

				m_currentMiniGameController.OnOutMiniGame();
				m_currentMiniGameController = null;

				break;
			}
			default:
			{
				SetActiveByArray(kickGameGUIColliders, kickGameGUIWidgets, false);
				m_currentMiniGameController.OnToMiniGame();
				break;
			}

		}

	}

	private void SetActiveByArray(Collider[] colliders, UIWidget[] widgets, bool state) {
		foreach (Collider collider in colliders) {
			collider.enabled = state;
		}
		foreach (UIWidget widget in widgets) {
			widget.enabled = state;
		}
	}

	/// <summary>
	/// Acts only on a change; a time scale of 0 stops time-scaled updates and physics until play
	/// resumes.
	/// </summary>
	public void SetState(GameState state) {
		if (m_gameState != state) {
			switch (state) {
				case GameState.GS_PLAY: {
					Time.timeScale = 1f;
					break;
				}
				case GameState.GS_PAUSE: {
					Time.timeScale = 0f;
					break;
				}
			}

			m_gameState = state;
		}
	}
}

/*
 * Coordinates the game UI through a singleton that is found on first use. It shows and hides the
 * building menu, the facility details modal, and the stage start and stage over windows, tracking
 * which ones are open so HideGUI can close them all. CanvasGroup panels are hidden with zero alpha
 * and disabled raycasts, so hidden panels also stop taking clicks. It also holds the pt-BR culture
 * used for number formatting and animates the play button background between two x positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class UIController : MonoBehaviour 
{

	private static UIController m_instance;
	public static UIController instance
	{
		get
		{
			// The scene is searched only while no instance is cached; if none exists, this returns
			// null and the search runs again on the next access.
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<UIController>();
			}
			return m_instance;
		}
	}

	public BuildingMenu buildingMenu;
	public OperationalDetailsWindow operationalDetailsWindow;
	public CanvasGroup tutorialMessages;
	public CanvasGroup stageStartWindow;
	public CanvasGroup stageOverWindow;
	public CanvasGroup mapBorderAndHud;
	public GameObject mapDarkener;
	public CanvasGroup[] hideOnTutorial;
	public CameraMove cameraMove;
	public CapacityBarsManager capacityBarsManager;
	public RectTransform playButtonBackground;
	private CultureInfo m_culture;

	private bool m_isBuildingMenuVisible;
	private bool m_isOperationalDetailsWindowVisible;
	private bool m_isStageStartWindowVisible;

	void Awake()
	{
		// Brazilian Portuguese culture, returned by GetCulture for formatting numbers such as the
		// money total.
		m_culture = new CultureInfo("pt-BR");
	}

	// Use this for initialization
	void Start () 
	{
		buildingMenu.Hide ();
		HideStageOverWindow ();
	}

	public void Initialize()
	{
		Debug.Log ("UIcontroller initialized");
		mapBorderAndHud.alpha = 1;
	}

	public void HideGUIForTutorial()
	{
		foreach (CanvasGroup canvasGroup in hideOnTutorial)
		{
			canvasGroup.alpha = 0;
			canvasGroup.blocksRaycasts = false;
		}
	}

	public void JumpTutorial()
	{
		GuidedTutorialController.instance.JumpTutorial ();
		// Unhide UI
		mapDarkener.SetActive (false);
		// HideGUI runs before the start window opens, so any open menu or modal closes first.
		HideGUI ();
		ShowStageStartWindow ();
		// Below x 44 the background is not at its right-hand resting place, so the animation
		// slides it there.
		if (playButtonBackground.localPosition.x < 44)
		{
			PlayButtonAnimation();
		}
		foreach (CanvasGroup canvasGroup in hideOnTutorial)
		{
			canvasGroup.alpha = 1;
			canvasGroup.blocksRaycasts = true;
		}
	}

	public void ShowBuildingMenu ()
	{
		buildingMenu.Show ();
		m_isBuildingMenuVisible = true;
	}

	public void HideBuildingMenu ()
	{
		cameraMove.MoveCameraBack ();
		buildingMenu.Hide ();
		GameController.instance.ClosingTouch ();
		m_isBuildingMenuVisible = false;
	}

	public bool IsShowingBuildingMenu ()
	{
		return m_isBuildingMenuVisible;
	}

	/// <summary>
	/// Only the modal windows count here; the building menu is reported by IsShowingBuildingMenu.
	/// </summary>
	public bool IsShowingWindow ()
	{
		return m_isOperationalDetailsWindowVisible || m_isStageStartWindowVisible;
	}

	public void ShowOperationalDetailsModal (HealthFacilityManager p_healthFacilityManager, Vector3 p_gridPosition)
	{
		operationalDetailsWindow.Show (p_healthFacilityManager, p_gridPosition);
		m_isOperationalDetailsWindowVisible = true;
	}

	public void HideOperationalDetailsModal ()
	{
		operationalDetailsWindow.Hide ();
		m_isOperationalDetailsWindowVisible = false;
	}

	public void ShowStageStartWindow ()
	{
		stageStartWindow.alpha = 1;
		stageStartWindow.blocksRaycasts = true;
		m_isStageStartWindowVisible = true;
		AudioController.instance.TabOpenClose ();
	}

	public void HideStageStartWindow ()
	{
		stageStartWindow.alpha = 0;
		stageStartWindow.blocksRaycasts = false;
		m_isStageStartWindowVisible = false;
		AudioController.instance.TabOpenClose ();
	}

	public void ToggleStageStartWindow()
	{
		// Visibility is judged by alpha, not by m_isStageStartWindowVisible.
		if (stageStartWindow.alpha == 0)
		{
			ShowStageStartWindow ();
		} 
		else 
		{
			HideStageStartWindow ();
		}
	}

	public void ShowStageOverWindow ()
	{
		HideGUI ();
		stageOverWindow.alpha = 1;
		stageOverWindow.blocksRaycasts = true;
	}

	public void HideStageOverWindow ()
	{
		stageOverWindow.alpha = 0;
		stageOverWindow.blocksRaycasts = false;
	}

	public void HideGUI()
	{
		// Each close runs only for a panel flagged open, so the camera move, touch closing and
		// sound cues in the hide methods fire only when something is actually closed.
		if (m_isBuildingMenuVisible)
		{
			HideBuildingMenu ();
		}
		if (m_isOperationalDetailsWindowVisible)
		{
			HideOperationalDetailsModal();
		}
		if (m_isStageStartWindowVisible)
		{
			HideStageStartWindow ();
		}
	}

	public void PutCapacityIndicator (Vector3 p_position, HealthFacilityManager p_healthFacilityManager)
	{
		capacityBarsManager.PutNewBarAt (p_position, p_healthFacilityManager);
	}

	public CultureInfo GetCulture ()
	{
		return m_culture;
	}

	public void PlayButtonAnimation()
	{
		StartCoroutine (StartPlayButtonAnimation());
	}

	private IEnumerator StartPlayButtonAnimation()
	{
		Vector2 tempPosition = playButtonBackground.localPosition;
		// At or beyond 44 the background slides left until it is at or below -66; otherwise it
		// slides right to 44. Both move 160 units per second, so a move from -66 to 44 takes about
		// 0.69 seconds.
		if (tempPosition.x >= 44)
		{
			while (tempPosition.x > -66)
			{
				tempPosition.x -= Time.deltaTime * 160;
				playButtonBackground.localPosition = tempPosition;
				yield return null;
			}
		}
		else
		{
			while (tempPosition.x < 44)
			{
				tempPosition.x += Time.deltaTime * 160;
				playButtonBackground.localPosition = tempPosition;
				yield return null;
			}
			// Snaps the background to exactly (44, 0) because the last frame's step overshoots;
			// the leftward slide keeps its overshoot.
			playButtonBackground.localPosition = new Vector2(44, 0);
		}
		yield return null;
	}

	public void ShowCanvasGroup(CanvasGroup p_canvasGroup)
	{
		p_canvasGroup.alpha = 1;
		p_canvasGroup.blocksRaycasts = true;
	}
}

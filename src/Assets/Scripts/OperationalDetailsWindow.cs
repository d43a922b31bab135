/*
 * Shows a floating detail panel for one health facility and keeps it current while it is open.
 * Show copies the facility's static data from GameData by the manager's index, anchors the panel
 * to a world position and makes it visible. From then on, Update repositions the panel and
 * refreshes the occupancy text, cured count, cost and capacity bar every frame until Hide is
 * called. GiveUp passes the stored manager and that facility's listed price to the game
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class OperationalDetailsWindow : MonoBehaviour {

	public Text title;
	public Text ocupationText;
	public Text totalCured;
	public Text treatmentCost;

	public Image avatar;
	public Image firstPill;
	public Image secondPill;

	public GameObject giveUpButton;

	public RectTransform capacityBarFrame;

	private CanvasGroup m_canvasGroup;
	private RectTransform m_rectTransform;

	private bool m_isVisible;

	private Vector3 m_anchor;

	/// <summary>
	/// Index into GameData.instance.healthFacilities, cached in Show so GiveUp can look up the
	/// price later.
	/// </summary>
	private int m_healthFacilityIndex;

	private int m_normalCapacity;
	private int m_totalCapacity;

	private HealthFacilityManager m_healthFacilityManager;

	private void Awake() {

		m_canvasGroup = GetComponent<CanvasGroup>();
		m_rectTransform = GetComponent<RectTransform>();

	}

	/// <summary>
	/// Per-frame work runs only between Show and Hide, so m_healthFacilityManager has been set
	/// before UpdateValues reads it.
	/// </summary>
	private void Update() {
		if (m_isVisible) {
			UpdatePosition();
			UpdateValues();
		}
	}

	public void Show(HealthFacilityManager p_healthFacilityManager, Vector3 p_gridPosition) {

		m_healthFacilityManager = p_healthFacilityManager;

		m_healthFacilityIndex = m_healthFacilityManager.GetIndex();

		HealthFacilityDetails healthFacilityDetails = GameData.instance.healthFacilities[m_healthFacilityIndex];

		avatar.sprite    = healthFacilityDetails.avatar;
		firstPill.sprite = healthFacilityDetails.treatmentsSprites[0];
		secondPill.sprite = healthFacilityDetails.treatmentsSprites[1];

		m_normalCapacity = healthFacilityDetails.capacity;
		// Both capacities start equal, so the bar width computed below is 0 when the panel first
		// opens.
		m_totalCapacity = m_normalCapacity;

		ocupationText.text = m_totalCapacity + " de " + m_totalCapacity;
		title.text = m_healthFacilityManager.GetName();
		totalCured.text = m_healthFacilityManager.GetTotalCured().ToString();
		treatmentCost.text = m_healthFacilityManager.GetCurrentTreatmentCost().ToString("N2", UIController.instance.GetCulture()) + "/s";

		Vector2 size = capacityBarFrame.sizeDelta;

		size.x = (float)(m_totalCapacity - m_normalCapacity) / m_totalCapacity * 152f;

		capacityBarFrame.sizeDelta = size;

		// World position that UpdatePosition converts to screen space each frame.
		m_anchor = p_gridPosition;

		UpdatePosition();

		m_isVisible = true;

		m_canvasGroup.alpha = 1f;
		m_canvasGroup.blocksRaycasts = true;
		m_canvasGroup.interactable = true;

		AudioController.instance.TabOpenClose();

	}

	private void UpdatePosition() {
		// Offsets scale by screen width over a 960-pixel reference; example: width 1920 gives
		// factor 2, and with orthographicSize 7 the horizontal shift is 2*190 - 2*2*10 = 340 and
		// the lift is 100.
		Vector3 temp = Camera.main.WorldToScreenPoint(m_anchor);
		float factor = Screen.width / 960f;

		// Anchors right of screen x 500 push the panel left, others push it right.
		if (temp.x > 500f) {
			temp.x -= factor * 190f - factor * (Camera.main.orthographicSize - 5f) * 10f;
		} else {
			temp.x += factor * 190f - factor * (Camera.main.orthographicSize - 5f) * 10f;
		}
		temp.y += factor * 50f;

		m_rectTransform.position = temp;
	}

	public void UpdateValues() {
		int capacity = m_healthFacilityManager.GetCapacity();

		// Occupied count is total minus GetCapacity; example: total 10 and GetCapacity 4 shows "6
		// de 10".
		ocupationText.text  = (m_totalCapacity - capacity) + " de " + m_totalCapacity;
		totalCured.text     = m_healthFacilityManager.GetTotalCured().ToString();
		treatmentCost.text  = m_healthFacilityManager.GetCurrentTreatmentCost().ToString("N2", UIController.instance.GetCulture()) + "/s";

		Vector2 size = capacityBarFrame.sizeDelta;

		// Bar reaches 152 units when fully occupied; the example above gives 0.6 * 152 = 91.2.
		size.x = (float)(m_totalCapacity - capacity) / m_totalCapacity * 152f;

		capacityBarFrame.sizeDelta = size;
	}

	public void Hide() {

		m_isVisible = false;

		m_canvasGroup.alpha = 0f;
		m_canvasGroup.blocksRaycasts = false;
		m_canvasGroup.interactable = false;

		AudioController.instance.TabOpenClose();

	}

	public void GiveUp () {
		GameController.instance.GiveUpOnFacility(m_healthFacilityManager, GameData.instance.healthFacilities[m_healthFacilityIndex].price);
	}

	public void EnableGiveUp () {
		giveUpButton.SetActive(true);
	}

	public void DisableGiveUp () {
		giveUpButton.SetActive(false);
	}

}

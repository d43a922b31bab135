/*
 * Simulates one patient on the sidewalks. After the spawn animation the person walks, losing life
 * each second, may turn into an emergency, calls an ambulance when near death, and dies at zero. A
 * facility or an ambulance can take the person in. Healing then adds life each second while
 * spending money, reports the cure and walks the person back out. Only one life-stage routine runs
 * at a time, held in currentCoroutine, and each stage stops the previous one before starting the
 * next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Person : MonoBehaviour
{
    public DiseaseType diseaseType;
    public SpriteRenderer personRenderer;
    public SpriteRenderer shirtRenderer;
    public SpriteRenderer spawnBlockRenderer;
    public SpriteRenderer indicatorRenderer;
    public bool isYoung;
    /// <summary>
    /// Multiplied by m_decay to give the life lost per second.
    /// </summary>
    public float worseningFactor;
    /// <summary>
    /// Life gained per second of treatment.
    /// </summary>
    public float healingFactor;
    public float life;
    Animator m_animator;
    [HideInInspector]
    public PersonWalk personWalk;
    float m_decay;
    float m_levelCounter;
    /// <summary>
    /// Drawn from 20 to 89 on enable; below it a single 5% emergency roll is made, after which it
    /// is set to -10 so the roll never repeats.
    /// </summary>
    public int lifeTotalToTestType5;
    Vector3 m_respawnPosition;
    Transform m_healthFacility;
    public bool isDiseasing;
    public bool isTreating;
    /// <summary>
    /// Set by a successful roll; it becomes an emergency only once the person stands at an
    /// ambulance search point.
    /// </summary>
    public bool randomDisease;
    /// <summary>
    /// Keeps the near-death branch from requesting another ambulance every second.
    /// </summary>
    bool waitingAmbulance;
    /// <summary>
    /// The running life-stage routine, kept so the next stage can stop it by reference.
    /// </summary>
    IEnumerator currentCoroutine;
    int m_treatmentCost;
    int m_curedPoints;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
        personWalk = GetComponent<PersonWalk>();
    }

    void OnEnable()
    {
        currentCoroutine = WaitForSpawnAnimation();
        StartCoroutine(currentCoroutine);

        // Each activation resets life to full and clears the treatment and ambulance flags, so a
        // re-enabled person starts fresh.
        life = 100;
        m_levelCounter = 0;
        isDiseasing = true;
        isTreating = false;
        waitingAmbulance = false;
        lifeTotalToTestType5 = Random.Range(20, 90);
    }

    void OnDisable()
    {
        // Restores the pre-spawn look: block sprite shown, person hidden, indicator cleared.
        spawnBlockRenderer.enabled = true;
        personRenderer.enabled = false;
        indicatorRenderer.sprite = null;
    }

    public void SetDisease(int p_type, float p_decay, int p_curedPoints)
    {
        // Casts the int to DiseaseType, colors the shirt and caches the per-second treatment cost
        // used later by TreatingCalculation.
        diseaseType = (DiseaseType)p_type;

        shirtRenderer.color = GameData.instance.GetDiseaseColor(diseaseType);

        m_treatmentCost = GameData.instance.GetDiseaseTreatmentCost((int)diseaseType);
        m_decay = p_decay;
        m_curedPoints = p_curedPoints;
    }

    IEnumerator WaitForSpawnAnimation()
    {
        // Polls each frame until the animator reaches PersonSpawned, then enables walking and the
        // collider, turns off the animator and spawn block, and starts losing life.
        while ( ! m_animator.GetCurrentAnimatorStateInfo(0).IsName("PersonSpawned") )
        {
            yield return null;
        }

        personWalk.StartMove();
        GetComponent<BoxCollider2D>().enabled = true;
        m_animator.enabled = false;
        spawnBlockRenderer.enabled = false;

        StartDiseasing();
    }

    void StartDiseasing()
    {
        StopCoroutine(currentCoroutine);
        currentCoroutine = DiseasingCalculation();
        StartCoroutine(currentCoroutine);
    }

    IEnumerator DiseasingCalculation()
    {
        while (life > 0)
        {
            // With worseningFactor 2 and decay 1.5 each tick removes 3, so 100 life drops to -2 on
            // the 34th tick and the loop ends.
            yield return new WaitForSeconds(1.0f);
            isDiseasing = true;

            life -= worseningFactor * m_decay;
            m_levelCounter += worseningFactor * m_decay;

            // The first time life falls below the threshold, a roll of 0 to 4 out of 100 switches
            // decay to the emergency rate and records the emergency.
            if (life < lifeTotalToTestType5)
            {
                if (Random.Range(0, 100) < 5)
                {
                    m_decay = GameData.instance.GetDiseaseDecay((int)DiseaseType.Emergency);
                    randomDisease = true;
                    StageStats.instance.NewEmergency(isYoung);
                }
                lifeTotalToTestType5 = -10;
            }

            // Below 20 life the terminal indicator is set once, and an ambulance is requested only
            // at a search point; if none is free, the request is retried on the next tick.
            if ( life < 20 && ! waitingAmbulance)
            {
                if ( ! indicatorRenderer.sprite )
                {
                    indicatorRenderer.sprite = GameData.instance.terminalIndicator;
                    indicatorRenderer.sortingLayerName = shirtRenderer.sortingLayerName;
                    indicatorRenderer.sortingOrder = shirtRenderer.sortingOrder;
                }

                if (personWalk.startingPoint.ambulanceFinalSearchingPoint)
                {
                    Ambulance ambulance = AmbulanceController.instance.GetAvailableAmbulance();
                    if (ambulance)
                    {
                        personWalk.StopMove();
                        AmbulanceController.instance.PersonWaitingAmbulance(ambulance, personWalk.startingPoint, this);
                        waitingAmbulance = true;
                    }

                    
                }
            }

            // The conversion can wait several ticks until the person reaches a search point.
            if (randomDisease && personWalk.startingPoint.ambulanceFinalSearchingPoint)
            {
                RandomDisease();
                randomDisease = false;
            }
        }
        // Reached only when life is zero or below; the body stays two seconds before being
        // deactivated.
        Die();
        
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
        
    }

    void Die()
    {
        indicatorRenderer.sprite = null;
        StageStats.instance.PersonDied(diseaseType);
        personWalk.StopMove();
        GameController.instance.PersonDied(transform, m_curedPoints);
        // Only emergency patients notify the ambulance controller.
        if (diseaseType == DiseaseType.Emergency)
        {
            AmbulanceController.instance.PersonDied(this);
        }
        AudioController.instance.PersonDeath();
    }

    void RandomDisease()
    {
        diseaseType = DiseaseType.Emergency;
        indicatorRenderer.sprite = GameData.instance.emergencyIndicator;
        indicatorRenderer.sortingLayerName = shirtRenderer.sortingLayerName;
        indicatorRenderer.sortingOrder = shirtRenderer.sortingOrder;
        personWalk.StopMove();

        // Marks the person as waiting so the near-death branch does not request a second
        // ambulance.
        waitingAmbulance = true;
        AmbulanceController.instance.PersonNeedAmbulance(personWalk.startingPoint, this);
    }

    public void TreatmentFound(Transform p_healthFacility)
    {
        StageStats.instance.PersonTreating(diseaseType);
        m_healthFacility = p_healthFacility;
        // Targets the center of the facility's polygon collider bounds.
        Vector3 treatmentPoint = p_healthFacility.GetComponent<PolygonCollider2D>().bounds.center;
        personWalk.StopMove();
        // Life loss stops here, and the collider is disabled while the person walks inside.
        StopCoroutine(currentCoroutine);
        isDiseasing = false;

        GetComponent<Collider2D>().enabled = false;
        indicatorRenderer.sprite = null;

        currentCoroutine = GoInsideHealthFacility(treatmentPoint);
        StartCoroutine(currentCoroutine);
        
    }

    IEnumerator GoInsideHealthFacility(Vector3 p_treatmentPoint)
    {
        // Saves the current spot as the exit target for RespawnAfterTreatment.
        m_respawnPosition = transform.position;
        float totalDistance = Vector3.Distance( transform.position, p_treatmentPoint );
        AudioController.instance.PersonStartedTreatment();
        while ( Vector3.Distance( transform.position, p_treatmentPoint ) > 0.01f )
        {
            // Scale is 1 - 0.85 * progress, so halfway gives 0.575 and arrival 0.15, moving 3
            // units per second.
            float scaleFactor = (1.0f - Vector3.Distance(transform.position, p_treatmentPoint) / totalDistance) * 0.85f;
            transform.localScale = new Vector3(1.0f - scaleFactor, 1.0f - scaleFactor, 1.0f);
            transform.position = Vector3.MoveTowards(transform.position, p_treatmentPoint, 3.0f * Time.deltaTime);
            yield return null;
        }

        transform.localScale = Vector3.one;
        shirtRenderer.transform.localScale = Vector3.one;
        personRenderer.transform.localScale = Vector3.one;

        // Scales are restored while the renderers are off, so the person stays invisible during
        // treatment.
        personRenderer.enabled = false;
        shirtRenderer.enabled = false;
        
        StartTreating();
        
    }

    public void AmbulanceArrived(Ambulance p_ambulance)
    {
        StopCoroutine(currentCoroutine);

        // Only life strictly below zero counts as dead, which sends the ambulance back empty;
        // otherwise cured points are awarded at once and the person boards.
        if(life < 0)
        {
            p_ambulance.PersonIsDead();
            p_ambulance.MoveBackToEmergency();
        }
        else
        {
            GameController.instance.ExtraPoints(m_curedPoints);
            currentCoroutine = GoInsideAmbulance(p_ambulance);
            StartCoroutine(currentCoroutine);
        }
        
    }

    IEnumerator GoInsideAmbulance(Ambulance p_ambulance)
    {
        StageStats.instance.PersonTreating(diseaseType);
        GetComponent<BoxCollider2D>().enabled = false;
        indicatorRenderer.sprite = null;

        // The ambulance position is captured once, and the person uses the same shrinking walk as
        // when entering a facility.
        Vector3 ambulancePosition = p_ambulance.transform.position;
        float totalDistance = Vector3.Distance(transform.position, ambulancePosition);

        while (Vector3.Distance(transform.position, ambulancePosition) > 0.01f)
        {
            float scaleFactor = (1.0f - Vector3.Distance(transform.position, ambulancePosition) / totalDistance) * 0.85f;
            transform.localScale = new Vector3(1.0f - scaleFactor, 1.0f - scaleFactor, 1.0f);
            transform.position = Vector3.MoveTowards(transform.position, ambulancePosition, 3.0f * Time.deltaTime);
            yield return null;
        }

        transform.localScale = Vector3.one;
        shirtRenderer.transform.localScale = Vector3.one;
        personRenderer.transform.localScale = Vector3.one;

        personRenderer.enabled = false;
        shirtRenderer.enabled = false;

        // The ambulance leaves only after the person has fully shrunk into it.
        p_ambulance.MoveBackToEmergency();

    }

    public void AmbulanceDelivering(Vector3 p_pointToDeliverPerson, SidewalkPoint p_personExitPoint, Transform p_healthFacility)
    {
        if(diseaseType == DiseaseType.Emergency)
        {
            StageStats.instance.TreatingEmergency();
        }
        else
        {
            StageStats.instance.PersonTreatingAt("Emergência");
        }

        // The person appears at the delivery point, and the exit sidewalk point becomes both the
        // next walking destination and the respawn target.
        transform.position = p_pointToDeliverPerson;
        personWalk.destinationPoint = p_personExitPoint;
        m_healthFacility = p_healthFacility;
        m_respawnPosition = p_personExitPoint.transform.position;
        // Healing starts directly, with no entering walk.
        StartTreating();
    }

    void StartTreating()
    {
        StopCoroutine(currentCoroutine);
        currentCoroutine = TreatingCalculation();
        StartCoroutine(currentCoroutine);
    }

    IEnumerator TreatingCalculation()
    {        
        GameController gameController = GameController.instance;
        // A person already at full life still pays one charge, since the loop below would not run.
        if(life == 100)
        {
            StageStats.instance.TreatmentCost(diseaseType, m_treatmentCost);
            gameController.MoneySpent(m_treatmentCost);
        }
            
        // Each pass charges, then heals, then waits, so from 40 life with healingFactor 20 it
        // charges three times (60, 80, 100).
        while (life < 100)
        {
            StageStats.instance.TreatmentCost(diseaseType, m_treatmentCost);
            isTreating = true;
            life += healingFactor;
            gameController.MoneySpent(m_treatmentCost);
            yield return new WaitForSeconds(1.0f);
        }

        TreatmentCompleted();
    }

    void TreatmentCompleted()
    {
        StopCoroutine(currentCoroutine);
        StageStats.instance.PersonCured(diseaseType);
        GameController.instance.PersonCured(transform, m_curedPoints);
        // The facility on the grid tile parenting m_healthFacility is told whether this was an
        // emergency, which must happen before the type is overwritten to Cured.
        m_healthFacility.parent.GetComponent<GridTile>().GetOccupantFacility().TreatmentCompleted(diseaseType == DiseaseType.Emergency, m_treatmentCost);
        diseaseType = DiseaseType.Cured;
        shirtRenderer.color = GameData.instance.GetDiseaseColor(diseaseType);
        
        currentCoroutine = RespawnAfterTreatment();
        StartCoroutine(currentCoroutine);
    }

    IEnumerator RespawnAfterTreatment()
    {
        AudioController.instance.PersonFinishedTreatment();
        Vector3 initialPosition = transform.position;
        float totalDistance = Vector3.Distance(initialPosition, m_respawnPosition);

        shirtRenderer.enabled = true;
        personRenderer.enabled = true;

        while (Vector3.Distance(transform.position, m_respawnPosition) > 0.01f)
        {
            // Scale grows from 0.15 toward 1 as 0.15 + 0.85 * distance travelled / total distance.
            float scaleFactor = (Vector3.Distance(transform.position, initialPosition) / totalDistance) * 0.85f;
            transform.localScale = new Vector3(0.15f + scaleFactor, 0.15f + scaleFactor, 1.0f);
            transform.position = Vector3.MoveTowards(transform.position, m_respawnPosition, 3.0f * Time.deltaTime);
            yield return null;
        }

        transform.localScale = Vector3.one;
        shirtRenderer.transform.localScale = Vector3.one;
        personRenderer.transform.localScale = Vector3.one;

        personWalk.StartMove();
        // Stops only this component's routines; the Move routine runs on PersonWalk and keeps
        // going.
        StopAllCoroutines();
    }

    public int GetTreatmentCost()
    {
        return m_treatmentCost;
    }
}

using UnityEngine;

// roach behaviour

[RequireComponent(typeof(BugMotor))]
public class Roach : MonoBehaviour 
{
    public float m_stunTime = 5.0f;

    private float m_currentStunTime;
    private BugMotor m_motor;
    private Animator m_animator;
    private bool m_stunned = false;
    private static int ANIMATION_STUN = Animator.StringToHash("Base Layer.Stun");

	void Start ()
	{
        m_motor = GetComponent<BugMotor>();
        m_animator = GetComponent<Animator>();
	}

    void Update()
    {
        // If the roach has been knocked over, he will get back to his feet over time
        if (m_stunned)
        {
            m_currentStunTime -= Time.deltaTime;
            if (m_currentStunTime <= 0)
            {
                m_stunned = false;
                m_animator.SetBool("Stun", false);
            }
        }
    }

	void FixedUpdate ()
	{
        // No AI if you've gone down
        if (m_stunned)
        {
            return;
        }

        m_motor.RunDetectors();
	}

    void OnCollisionEnter(Collision collision)
    {
        DoPush(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        DoPush(collision);
    }

    void DoPush(Collision collision)
    {
         // This is the 'warding' ability, roaches merely shove players be default
        string colliderTag = collision.transform.tag; 
        if (colliderTag == "Player")
        {
            DamageInfo dmgInfo = new DamageInfo();
            dmgInfo.damageType = DamageInfo.DamageType.Knockback;
            dmgInfo.attackingObject = gameObject;
            collision.gameObject.SendMessage("TakeDamage", dmgInfo);
        }
    }

    void OnBeginAnimationTransition(AnimationEventInfo evt)
    {
        if (evt.NextStateInfo.nameHash == ANIMATION_STUN)
        {
            m_stunned = true;
            m_currentStunTime = m_stunTime;
            m_animator.SetBool("Stun", true);
        }
    }

    void OnAboutToTakeDamage(DamageInfo damageInfo) // no damage for roaches
    {
        damageInfo.damageAmount = 0;
    }
}

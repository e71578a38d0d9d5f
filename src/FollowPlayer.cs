/*
 * Walks a nav mesh agent toward the player and faces the main camera, only while the shared
 * GameLogic.nippleactive flag is set.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

    private NavMeshAgent navMeshAgent;
    public GameObject player;

    public float phase;
    public float perlinamount = 1.0f;
    public float amplitude = 1.0f;

    // Use this for initialization
    void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameLogic.nippleactive)
        {
            // Perlin noise returns about 0 to 1, so with amplitude 1 the agent hovers 8 to 9 units
            // up; phase offsets each instance.
            navMeshAgent.baseOffset = 8.0f + amplitude * Mathf.PerlinNoise(Time.time * perlinamount + phase, 11.5f);
            navMeshAgent.SetDestination(player.transform.position);
            transform.LookAt(Camera.mainCamera.transform.position);

            if (Input.GetKeyDown(KeyCode.R) && Application.isEditor)
                Retract();
        }   
    }

    void Retract() {
        GameLogic.nippleactive = false;
    }
    
    void OnTriggerEnter(Collider co)
    {

    }
}

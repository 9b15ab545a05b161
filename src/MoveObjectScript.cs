/*
 * After game_start, enables the animator and moves Target onto Goal's position in each LateUpdate.
 * Unity runs LateUpdate after that frame's animation has been applied.
 */
using UnityEngine;

public class MoveObjectScript : MonoBehaviour
{
    [SerializeField] private Transform Goal;
    [SerializeField] private Transform Target;
    [SerializeField] private Animator anim;

    private bool isStart;

    void Awake()
    {
        Messenger.AddListener("game_start", StartGame);
        // Removing Target's NavMeshObstacle means it no longer affects the NavMesh while it moves.
        Destroy(Target.GetComponent<UnityEngine.AI.NavMeshObstacle>());
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("game_start", StartGame);
    }

    void StartGame()
    {
        isStart = true;
        anim.enabled = true;
    }

    void LateUpdate()
    {
        if (!isStart)
        {
            return;
        }
        if (Goal.position != Target.position)
        {
            Target.position = Goal.position;
        }
    }
}

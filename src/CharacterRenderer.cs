/*
 * Plays an idle or run clip facing left or right from a direction vector and keeps the last facing
 * when the input gives none.
 */
using UnityEngine;

public class CharacterRenderer : MonoBehaviour
{
    public static readonly string[] staticDirections = { "idle_left", "idle_right" };
    public static readonly string[] runDirections = { "run_left", "run_right" };

    private Animator animator;

    private int lastDirection;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
    }
    private void Update()
    {
    }

    internal void SetDirection(Vector2 direction)
    {
        string[] directionArray = null;

        // Vectors shorter than 0.01 count as standing still and keep the previous facing index.
        if (direction.magnitude < 0.01f)
        {
            directionArray = staticDirections;
        }
        else
        {
            directionArray = runDirections;
            lastDirection = DirectionToIndex(direction);
        }
        animator.Play(directionArray[lastDirection]);
    }


    /// <summary>
    /// Index 0 is left and 1 is right, matching both arrays; purely vertical input keeps the last
    /// index, which starts at 0 (left).
    /// </summary>
    private int DirectionToIndex(Vector2 direction)
    {
        if (direction.x > 0)
        {
            return 1;
        }
        else if (direction.x < 0)
        {
            return 0;
        }
        return lastDirection;
    }
}

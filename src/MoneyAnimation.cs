/*
 * Plays the moreMoney animator state whenever MoreMoney is called.
 */
using UnityEngine;

public class MoneyAnimation : MonoBehaviour
{
    public Animator animator;

    public void MoreMoney()
    {
        animator.Play("moreMoney");
    }
}

/*
 * Both methods play the same ErrText animation and differ only in the message they write to this
 * object's own Text component, which must be present.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopHealAnimation : MonoBehaviour
{
    public Animator animator;

    public void MoreMoney()
    {
        animator.Play("ErrText");
        gameObject.GetComponent<Text>().text = "You need more money";
    }

    public void MaxHealth()
    {
        animator.Play("ErrText");
        gameObject.GetComponent<Text>().text = "You already have max HP";
    }
}

/*
 * On Start, gives its object a random upward push and a sideways push to a random side, then
 * destroys the object two seconds later.
 */
using UnityEngine;

public class Die2s : MonoBehaviour
{
    int r;
    private float Timer = 2;

    void Start()
    {
        // The integer Range excludes its upper bound, so the upward force is 100 to 199.
        r = Random.Range(100, 200);
        gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.up * r);
        r = Random.Range(50, 150);
        if (Random.value < 0.5f)
        {
            gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.right * r);
        }
        else
        {
            gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.left * r);
        }
    }
    void Update()
    {
        Timer -= Time.deltaTime;
        if (Timer < 0)
        {
            Destroy(gameObject);
        }
    }
}

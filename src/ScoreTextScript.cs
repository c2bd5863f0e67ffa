/*
 * Floating score text: it drifts by a fixed random step each frame, fades out linearly over
 * fadeTime and then destroys itself.
 */
using UnityEngine;

public class ScoreTextScript : MonoBehaviour
{

    public float fadeTime = 1.0f;

    private float startTime;
    private Vector3 moveDirection;
    private UILabel label;

    // Use this for initialization
    void Start()
    {
        label = GetComponent<UILabel>();
        startTime = Time.time;
        moveDirection = new Vector3(Random.Range(-0.5f, 0.5f) * Time.deltaTime, Random.Range(0.1f, 0.4f) * Time.deltaTime, 0);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(moveDirection);
        // Example: with a fadeTime of 1, alpha is 0.5 after half a second.
        float alpha = 1 - (Time.time - startTime) / fadeTime;
        label.alpha = alpha;
        if (alpha <= 0)
        {
            Destroy(gameObject);
        }
    }
}

/*
 * Drifts a cloud at a random phase and speed. OnChangeY picks a new speed and a height from 30 to
 * 149.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public RectTransform img;
    void Start()
    {
        GetComponent<Animator>().Play("cloud", 0, Random.Range(0f, 1f));
        GetComponent<Animator>().speed = Random.Range(0.25f, 0.5f);
    }

    void OnChangeY()
    {
        GetComponent<Animator>().speed = Random.Range(0.25f, 0.5f);
        img.anchoredPosition = new Vector2(img.anchoredPosition.x, Random.Range(30, 150));
    }

}

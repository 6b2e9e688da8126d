/*
 * Destroys its GameObject lifeTime seconds after Start; subclasses may override Init.
 */
using UnityEngine;



public class LifeTime : MonoBehaviour
{
    [SerializeField] protected float lifeTime = 2f;

    void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        Destroy(gameObject, lifeTime);
    }
}

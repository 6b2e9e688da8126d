/*
 * A particle that flies out in a random direction and then moves to a target. Init splits
 * totalTime into a fly phase and a move phase, and the coroutine runs them in order before
 * spawning destroyEffect and destroying itself. For example, totalTime 1 with ratio 0.6 gives
 * moveTime 0.6 and flyTime 0.4.
 */
using UnityEngine;
using System.Collections;

public class EnergyEffect : MonoBehaviour
{
   [SerializeField, Range(0f, 1f)]
   private float moveTimeRatio = 0.6f;
   private float moveTime;
   [SerializeField]
   private float flyDistance = 5f;
   private float flyTime;
   [SerializeField]
   private GameObject destroyEffect;

   public void Init(Vector3 targetPos, float totalTime)
   {
      this.moveTime = totalTime * this.moveTimeRatio;
      this.flyTime = totalTime - this.moveTime;
      gameObject.SetActive(true);
      StartCoroutine(MoveCoroutine(targetPos));
   }

   private IEnumerator MoveCoroutine(Vector3 targetPos)
   {
      Vector2 dirVect = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
      // A zero vector cannot be normalised into a direction, so it falls back to right.
      if (dirVect == Vector2.zero)
      {
         dirVect = Vector2.right;
      }
      dirVect.Normalize();
      Vector3 flyTargetPos = this.transform.position + (Vector3)dirVect * flyDistance;
      Vector3 beginPos = this.transform.position;
      float timer = 0f;
      while (timer < flyTime)
      {
         this.transform.position = Vector3.Lerp(beginPos, flyTargetPos, timer / flyTime);
         timer += Time.deltaTime;
         yield return null;
      }

      // The first loop stops short of flyTargetPos, so the second phase starts from the actual
      // position to avoid a jump.
      beginPos = this.transform.position;
      timer = 0f;
      while (timer < this.moveTime)
      {
         // targetPos is the world position captured at Init, so the particle does not follow the
         // target if it moves later.
         this.transform.position = Vector3.Lerp(beginPos, targetPos, timer / this.moveTime);
         timer += Time.deltaTime;
         yield return null;
      }

      DestroyMyself();
   }

   private void DestroyMyself()
   {
      Instantiate(this.destroyEffect, transform.position, Quaternion.identity);
      Destroy(gameObject);
   }
}

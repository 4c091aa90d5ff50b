/*
 * Moves the object back and forth along its local x axis between xMin and xMax at moveSpeed units
 * per second, starting in a random direction, using a coroutine that steps once per frame.
 */
using UnityEngine;

public class CloudItemMoved : MonoBehaviour {
    [SerializeField] private float xMin;
    [SerializeField] private float xMax;
    [SerializeField] private float moveSpeed;

    private int direction = 1;
    private Coroutine coPingPong;

    private void Start() {
        this.direction = Random.value >= 0.5f ? 1 : -1;

        if(this.coPingPong != null) {
            StopCoroutine(this.coPingPong);
            this.coPingPong = null;
        }

        this.coPingPong = StartCoroutine(IEPingPong());
    }

    private System.Collections.IEnumerator IEPingPong() {
        while(true) {
            this.transform.localPosition += new Vector3(this.direction * this.moveSpeed * Time.deltaTime , 0, 0);

            // The direction flips only after a bound is reached or passed, so x can overshoot a
            // bound by up to one frame's step before turning back.
            if(this.transform.localPosition.x >= this.xMax) this.direction = -1;
            if(this.transform.localPosition.x <= this.xMin) this.direction = 1;

            yield return null;
        }
    }
}

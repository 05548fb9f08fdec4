/*
 * At random intervals of 0.25 to 1 seconds, plays a random clip from sfx and emits 20 particles
 * from a random point within 5 units of the world origin.
 */
using UnityEngine;
using RENDAREL.Sound;

public class WinScene : MonoBehaviour
{
    public ParticleSystem ps;
    private float lastburst;
    private float interval = 1;

    public AudioClip[] sfx;

    private void Update()
    {
        if(lastburst + interval < Time.time)
        {
            SfxController.Instance.Play(sfx[Random.Range(0, sfx.Length)]);
            lastburst = Time.time;
            interval = Random.Range(0.25f, 1f);
            ps.transform.position = Random.insideUnitCircle * 5;
            ps.Emit(20);
        }
    }
}

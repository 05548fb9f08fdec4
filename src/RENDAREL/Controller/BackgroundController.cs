/*
 * Animates a backdrop. Line sprites drift rightward and respawn at random spots, while the camera
 * background and line colours step through a list of colour schemes on a random timer. Start
 * places every line and gives it a speed, then Update changes schemes and moves the lines each
 * frame. colorScheme needs at least one entry, since Start reads index 0.
 */
using UnityEngine;
using RENDAREL.ScriptableObject;

namespace RENDAREL.Controller
{
    public class BackgroundController : MonoBehaviour
    {
        /// <summary>
        /// Spawn area for lines in world units; a line whose x passes screenXmax is respawned.
        /// </summary>
        private float screenXmin = -42;
        private float screenXmax = 42;
        private float screenYmin = -7;
        private float screenYmax = 7;

        /// <summary>
        /// Line speeds in units per second; at 200 and 60 fps a line moves about 3.3 units per
        /// frame.
        /// </summary>
        private float minLineSpeed = 100;
        private float maxLineSpeed = 300;

        /// <summary>
        /// Seconds between scheme changes; the inspector value applies only to the first change,
        /// after which Update re-rolls it between 0.5 and 1.5.
        /// </summary>
        public float changeRate;
        private float lastChange;
        private int schemeIndex;

        public BackgroundColorScheme[] colorScheme;

        public SpriteRenderer[] lines;
        private Transform[] linesTransform;
        private float[] linesSpeed;

        private Camera cam;

        void Start()
        {
            cam = Camera.main;
            linesTransform = new Transform[lines.Length];
            linesSpeed = new float[lines.Length];
            for(int i = 0; i < lines.Length; i++)
            {
                linesTransform[i] = lines[i].transform;
                linesTransform[i].position = new Vector3(Random.Range(screenXmin, screenXmax), Random.Range(screenYmin, screenYmax), 0);
                linesSpeed[i] = Random.Range(minLineSpeed, maxLineSpeed);
            }

            lastChange = Time.time;
            cam.backgroundColor = colorScheme[schemeIndex].BackgroundColor;
            UpdateLineColors();
        }

        void Update()
        {
            if(lastChange + changeRate < Time.time)
            {
                changeRate = Random.Range(0.5f, 1.5f);
                lastChange = Time.time;
                schemeIndex++;

                if(schemeIndex >= colorScheme.Length)
                {
                    schemeIndex = 0;
                }

                cam.backgroundColor = colorScheme[schemeIndex].BackgroundColor;
                UpdateLineColors();
            }

            UpdateLinePositions();
        }

        private void UpdateLineColors()
        {
            for(int i = 0; i < lines.Length; i++)
            {
                // Each line takes its own random colour from the current scheme, so several lines
                // may share one.
                lines[i].color = colorScheme[schemeIndex].elementColors[Random.Range(0, colorScheme[schemeIndex].elementColors.Length)];
            }
        }

        private void UpdateLinePositions()
        {
            for(int i = 0; i < linesTransform.Length; i++)
            {
                linesTransform[i].position = linesTransform[i].position + linesSpeed[i] * Time.deltaTime * Vector3.right;
                if(linesTransform[i].position.x > screenXmax)
                {
                    // Respawning uses the full x range, so a line can reappear anywhere across the
                    // area, not only at the left edge.
                    linesTransform[i].position = new Vector3(Random.Range(screenXmin, screenXmax), Random.Range(screenYmin, screenYmax), 0);
                    linesSpeed[i] = Random.Range(minLineSpeed, maxLineSpeed);
                }
            }
        }
    }
}

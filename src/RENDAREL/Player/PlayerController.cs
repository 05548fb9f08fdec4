/*
 * Top-down player control. Each frame it probes for searchable and blockable colliders above the
 * player and shows an indicator for each. While free, it turns axis input into Rigidbody2D
 * velocity, picks the idle or walk clip and faces left or right. Pressing E or Space near a target
 * starts an Item examination or a BlockingObject access, which freezes the player until that
 * object's callback clears the matching flag.
 */
using UnityEngine;
using RENDAREL.Item;

namespace RENDAREL.Player
{
    public class PlayerController : MonoBehaviour
    {
        public float speed;
        public LayerMask searchableLayerMask;
        public LayerMask blockableLayerMask;
        public Rigidbody2D body;
        public SpriteRenderer exclamationpoint;
        public SpriteRenderer accessingIndicator;
        public SpriteRenderer playerSpriteRenderer;

        /// <summary>
        /// Set when an interaction starts and cleared only by ExamenCallback or AccessCallback;
        /// while either flag is true, the player stands still and ignores input.
        /// </summary>
        private bool isSearching;
        private bool isAccessing;
        private Vector3 playerMovment;

        public Animator animator;

        void Update()
        {
            Collider2D check = IsOverSearchableObject();
            Collider2D block = IsOverBlockable();
            exclamationpoint.enabled = check != null;
            accessingIndicator.enabled = block != null;

            if (!isSearching && !isAccessing)
            {
                playerMovment = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0);

                // GetAxisRaw gives -1, 0 or 1 on each axis, so this holds exactly when no
                // direction is pressed.
                if(playerMovment.sqrMagnitude < 0.01f)
                {
                    body.velocity = Vector3.zero;
                }
                else
                {
                    // Normalising keeps diagonal speed equal to straight speed.
                    body.velocity = speed * playerMovment.normalized;
                }

                if(playerMovment.sqrMagnitude < 0.0005f)
                {
                    // Play is called only when the current clip differs, so a running clip is not
                    // started again every frame.
                    if(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name != "PlayerIdle")
                    {
                        animator.Play("PlayerIdle");
                    }
                }
                else
                {
                    if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name != "PlayerWalk")
                    {
                        animator.Play("PlayerWalk");
                    }
                }

                
                // The small dead zone keeps the last facing when there is no horizontal input; a
                // scale x of -1 mirrors the sprite.
                if(playerMovment.x < -0.0005f)
                {
                    transform.localScale = new Vector3(-1, 1, 1);
                }

                if(playerMovment.x > 0.0005f)
                {
                    transform.localScale = new Vector3(1, 1, 1);
                }

                if (check != null)
                {
                    // GetKey is used rather than GetKeyDown, but the flag set here blocks repeats
                    // until the callback arrives.
                    if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space))
                    {
                        isSearching = true;
                        check.GetComponentInParent<Item.Item>().Examen(ExamenCallback);
                    }
                }

                if (block != null)
                {
                    if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space))
                    {
                        isAccessing = true;
                        block.GetComponentInParent<BlockingObject>().TryToAccess(AccessCallback);
                    }
                }
            }
            else
            {
                body.velocity = Vector3.zero;
            }

        }

        /// <summary>
        /// Probes two circles of radius 0.25, centred 0.75 and 0.25 units above the pivot, and
        /// prefers the upper hit; IsOverSearchableObject does the same with the other layer mask.
        /// </summary>
        private Collider2D IsOverBlockable()
        {
            Collider2D top = Physics2D.OverlapCircle(transform.position + Vector3.up * 0.75f, 0.25f, blockableLayerMask);
            Collider2D middle = Physics2D.OverlapCircle(transform.position + Vector3.up * 0.25f, 0.25f, blockableLayerMask);

            if (top != null)
            {
                return top;
            }
            else if(middle != null)
            {
                return middle;
            }
            else
            {
                return null;
            }
        }

        private Collider2D IsOverSearchableObject()
        {
            Collider2D top = Physics2D.OverlapCircle(transform.position + Vector3.up * 0.75f, 0.25f, searchableLayerMask);
            Collider2D middle = Physics2D.OverlapCircle(transform.position + Vector3.up * 0.25f, 0.25f, searchableLayerMask);

            if(top != null)
            {
                return top;
            }
            else if(middle != null)
            {
                return middle;
            }
            else
            {
                return null;
            }
        }

        public void ExamenCallback(Item.Item item)
        {
            isSearching = false;
        }

        public void AccessCallback(BlockingObject BlockObj)
        {
            isAccessing = false;
        }
    }
}

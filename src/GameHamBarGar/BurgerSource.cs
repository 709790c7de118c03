/*
 * On its first 2D collision, a piece the player stacked plays the placement sound and becomes
 * kinematic, which stops it falling further. Pieces flagged isMission, the order display, stay
 * silent and keep their physics.
 */
using UnityEngine;

namespace GameHamBarGar
{
    public class BurgerSource : MonoBehaviour
    {
        bool isCollided;
        public bool isMission;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (isCollided == false && isMission == false)
            {
                PlayManager.ins.PlaySoundEffect(SE.PUTSOURCE);
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                isCollided = true;
            }
        }
    }
}

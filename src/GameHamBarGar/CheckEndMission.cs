/*
 * When the player's top bun first collides, and the player has placed at least as many pieces as
 * the order has, it starts PlayManager.EndMission exactly once. Copies used in the order display
 * are ignored.
 */
using UnityEngine;

namespace GameHamBarGar
{
    public class CheckEndMission : MonoBehaviour
    {
        bool isCollided;
        public bool isMission;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (isCollided == false && isMission == false)
            {
                if (PlayManager.ins.GetIsEndMission() == true)
                {
                    StartCoroutine(PlayManager.ins.EndMission());
                    isCollided = true;
                }
            }
        }
    }
}

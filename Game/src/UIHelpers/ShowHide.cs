/*
 * Each frame, shows both buttons while any panel in menu is active and hides them when none is, so
 * the buttons follow the menu without other scripts toggling them.
 */
using UnityEngine;

namespace UIHelpers
{
    public class ShowHide : MonoBehaviour
    {
        public GameObject[] menu;
        public GameObject btn1;
        public GameObject btn2;
        bool isMenuOpen;

        void Update()
        {
            // Reset every frame and set true by any active non-null panel, so an empty or all-null
            // menu keeps the buttons hidden.
            isMenuOpen = false;
            foreach (GameObject panel in menu)
            {
                if (panel != null && panel.activeSelf)
                {
                    isMenuOpen = true;
                }
            }

            if (isMenuOpen)
            {
                // SetActive is called only when the state actually changes.
                if (btn1 != null && !btn1.activeSelf)
                {
                    btn1.SetActive(true);
                }

                if (btn2 != null && !btn2.activeSelf)
                {
                    btn2.SetActive(true);
                }
            }
            else
            {
                if (btn1 != null && btn1.activeSelf)
                {
                    btn1.SetActive(false);
                }

                if (btn2 != null && btn2.activeSelf)
                {
                    btn2.SetActive(false);
                }
            }
        }
    }
}

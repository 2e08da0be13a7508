// Stand-in for the standard assets' MouseLook: reads the "Mouse X" axis and turns the character around the vertical axis unless rotation is locked.
using System;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [Serializable]
    public class MouseLook
    {
        public float XSensitivity = 2f;
        public bool lockRotation;
        public float xRot;
        public Quaternion m_CharacterTargetRot = Quaternion.identity;
        public Quaternion m_CameraTargetRot = Quaternion.identity;

        public void Init(Transform character, Transform camera)
        {
            m_CharacterTargetRot = character.localRotation;
            m_CameraTargetRot = camera != null ? camera.localRotation : Quaternion.identity;
        }

        /// <summary>
        /// Reads this frame's look input into xRot; unless rotation is locked, turns the character
        /// by it and keeps m_CharacterTargetRot on the character's rotation.
        /// </summary>
        public void LookRotation(Transform character)
        {
            xRot = Input.GetAxis("Mouse X") * XSensitivity;

            if (lockRotation || xRot == 0f)
                return;

            character.localRotation = character.localRotation * Quaternion.Euler(0f, xRot, 0f);
            m_CharacterTargetRot = character.localRotation;
        }
    }
}

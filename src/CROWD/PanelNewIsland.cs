/*
 * Shows a short-lived notice window with a caption that flashes between red and white. The blinker
 * coroutine follows the component's enabled state: OnEnable starts it and OnDisable stops it. Each
 * show passes defaultShowTime to the base Close as its timeout.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using System;
using CyreLor;
using CyreLor.UI;


namespace CyreLor.CROWD
{    
    public class PanelNewIsland : Window
    {
        [SerializeField]
        private TextMeshProUGUI captionLabel;
        private Coroutine blinkerCoroutine;

        [SerializeField]
        [Range(1, 10)]
        private int defaultShowTime = 3;

        private void OnEnable()
        {
            blinkerCoroutine = StartCoroutine(blinker());
        }

        private void OnDisable()
        {
            if (blinkerCoroutine != null)
            {
                StopCoroutine(blinkerCoroutine);
                // Clearing the handle after stopping means the null check skips the stop when a
                // later disable finds no running blinker.
                blinkerCoroutine = null;
            }
        }

        private IEnumerator blinker()
        {
            while (true)
            {
                // Any colour that is not exactly red becomes red, so the label alternates every
                // 0.4 seconds whatever colour it starts with.
                if (captionLabel.color == Color.red)
                {
                    captionLabel.color = Color.white;
                }
                else
                {
                    captionLabel.color = Color.red;
                }
                yield return new WaitForSeconds(0.4f);
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            UpdateData();
        }

        private void UpdateData()
        {
            Close(defaultShowTime);
        }
    }
}

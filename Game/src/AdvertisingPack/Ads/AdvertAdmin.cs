/*
 * Debug panel behaviour: it wires an optional test button to the shared ad controller, forwards
 * clear-prefs and add-money requests to static callbacks, and logs the controller's SDK report
 * line by line.
 */
using System;
using AdvertisingPack.Reports;
using UnityEngine;
using UnityEngine.UI;

namespace AdvertisingPack.Ads
{
    public class AdvertAdmin : MonoBehaviour
    {
        /// <summary>
        /// Set by MenuController.
        /// </summary>
        public static Action OnClearPrefs;
        public static Action<int> OnAddMoney;

        public Button testButton;
        public Text testButtonText;

        private void Start()
        {
            if (!testButton)
                return;

            // Reading Advertising.Controller creates and initialises the controller on first use.
            var controller = Advertising.Controller;

            // The test button is shown only when the controller has one.
            testButton.gameObject.SetActive(controller.hasButton);
            if (!controller.hasButton)
                return;

            // Falls back to the first Text under the button, inactive children included.
            if (!testButtonText)
                testButtonText = testButton.GetComponentInChildren<Text>(true);

            if (testButtonText)
                testButtonText.text = controller.buttonLabel;

            testButton.onClick.AddListener(controller.ButtonClick);
        }

        public void ClearPrefs()
        {
            if (OnClearPrefs != null)
                OnClearPrefs();
        }

        public void AddMoney()
        {
            if (OnAddMoney != null)
                OnAddMoney(100);
        }

        /// <summary>
        /// Writes one line per entry of the controller's report.
        /// </summary>
        public void ShowReport()
        {
            var controller = Advertising.Controller;

            // Removing before adding keeps one subscription however often this is pressed, and
            // PrintReport unsubscribes itself, so each report prints once.
            controller.OnReportComplete -= PrintReport;
            controller.OnReportComplete += PrintReport;
            controller.GenerateReport();
        }

        private static void PrintReport(SDKReport report)
        {
            Advertising.Controller.OnReportComplete -= PrintReport;

            foreach (var entry in report.entries)
                Debug.Log("SDK report: " + entry.name + " " + entry.status + " " + entry.text);
        }
    }
}

/*
 * Describes a timed promotion popup: a date window parsed from text and a popup template path.
 * IsOutdated compares the server time from UserDataManager against that window. Open builds the
 * popup under the scene's LobbyManager on first use and reuses it afterwards.
 */
using System;
using UnityEngine;

public class DataPromotion {
    public readonly int id;
    public readonly string name;
    public readonly string templatePath;
    public readonly double startDate;
    public readonly double endDate;
    private UIPopupBase popup;

    public DataPromotion(int _id, string _name, string _templatePath, string _startDate, string _endDate) {
        id = _id;
        name = _name;
        templatePath = _templatePath;
        startDate = ParseDate(_startDate);
        // The end date is moved to 23:59:59 of its day so the whole last day counts. Unparsable
        // text for either date gives 0, which means unset.
        endDate = ParseDate(_endDate, isEndOfDay: true);

        // Reversed dates are swapped only when both are set; after the swap, the start keeps the
        // end-of-day time added above.
        if (startDate > 0 && endDate > 0 && startDate > endDate) {
            Util.Swap(ref startDate, ref endDate);
        }
    }

    public bool IsOutdated() {
        // Without a valid start date the promotion counts as outdated. A missing end date means it
        // never expires once it has started.
        if (startDate <= 0) {
            return true;
        }

        var current = SingletonWithoutMono<UserDataManager>.Instance.GetCurrentServerTime();
        if (current < startDate) {
            return true;
        }
        
        if (endDate <= 0) {
            return false;
        }

        if (current > endDate) {
            return true;
        }

        return false;
    }

    public void Open(Action closeCallback) {
        // When no LobbyManager is found, nothing opens and nothing is cached, so the next call
        // tries to load again.
        if (popup == null) {
            popup = LoadPopup(templatePath);
            if (popup == null) {
                return;
            }
        }

        // Each call replaces the close callback on the reused popup.
        popup.SetCloseCallback(closeCallback);
        popup.Open();
    }

    private static UIPopupBase LoadPopup(string templatePath) {
        var lobbyManager = MonoBehaviour.FindObjectOfType<LobbyManager>();
        if (lobbyManager == null) {
            return null;
        }

        var template = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(templatePath, false, false);
        // The template is instantiated as a child of the lobby manager's object, and the popup
        // component is taken from that copy.
        var go = NGUITools.AddChild(lobbyManager.gameObject, template);

        return go.GetComponent<UIPopupBase>();
    }

    private static double ParseDate(string date, bool isEndOfDay = false) {
        DateTime convertedDate;
        if (!DateTime.TryParse(date, out convertedDate)) {
            return 0;
        }

        if (isEndOfDay) {
            convertedDate += new TimeSpan(23, 59, 59);
        }

        return Converter.ConvertDateTimeToDouble(convertedDate);
    }
}

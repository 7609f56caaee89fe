/*
 * Shows random tip messages on a label, changing at a fixed interval while the object is enabled.
 * Each enable starts a new loop.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UILabel))]
public class TipLabel : MonoBehaviour
{
  public float tipChangeInterval = 2.0f;
  private UILabel label;
  private WaitForSeconds waitForChange;

	private void Awake()
  {
    label = base.GetComponent<UILabel>();
    // The wait is built once in Awake, so later changes to tipChangeInterval have no effect.
    waitForChange = new WaitForSeconds(tipChangeInterval);
	}

  private void OnEnable()
  {
    StartCoroutine(ShowRandomTip());
  }

  private IEnumerator ShowRandomTip()
  {
    while (true)
    {
      label.text = SingletonWithoutMono<CsvDataManager.TipMessage>.Instance.GetRandTipMessage();
      yield return waitForChange;
    }
  }
}

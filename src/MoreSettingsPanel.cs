/*
 * Wires the extra settings buttons, which it finds by child name. Three of them open URLs read
 * from general game params. The restore-purchases button gets a handler only on iPhone and is
 * hidden on every other platform. The credits button is looked up but gets no listener here.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreSettingsPanel : MonoBehaviour
{
	private Button _termsOfService;
	private Button _privacyPolicy;
	private Button _parentsGuide;
	private Button _restorePurchases;
	private Button _credits;
	
	private void Awake()
	{
		_termsOfService = transform.Find("Terms of service").GetComponent<Button>();
		_privacyPolicy = transform.Find("Privacy policy").GetComponent<Button>();
		_parentsGuide = transform.Find("Parent's guide").GetComponent<Button>();
		_restorePurchases = transform.Find("Restore purchases").GetComponent<Button>();
		_credits = transform.Find("Credits").GetComponent<Button>();
	
		// The URL param is read again on each click rather than once in Awake.
		_termsOfService.onClick.AddListener(() => AppHelper.OpenURL(Params.GetGeneralGameParam<string>("URL_TERMS_OF_SERVICE")));
		_privacyPolicy.onClick.AddListener(() => AppHelper.OpenURL(Params.GetGeneralGameParam<string>("URL_PRIVACY_POLICY")));
		_parentsGuide.onClick.AddListener(() => AppHelper.OpenURL(Params.GetGeneralGameParam<string>("URL_PARENTS_GUIDE")));

		// Off iPhone the button is deactivated instead of left without a listener, so it does not
		// appear at all.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_restorePurchases.onClick.AddListener(() => RestorePurchases());
		}
		else
		{
			_restorePurchases.gameObject.SetActive(false);
		}
	}
	
	private void RestorePurchases()
	{
		Debug.Log ("Restore purchases");
	}
}

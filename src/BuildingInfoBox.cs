/*
 * Holds an image and two Text fields; SetDamageText writes the fixed string +2 into
 * damagePlusText.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingInfoBox : MonoBehaviour
{
	public Image image;

	public Text damageText;

	public Text damagePlusText;

	public GameObject buildingInfoBox;

	private void SetDamageText()
	{
		damagePlusText.text = "+2";
	}
}

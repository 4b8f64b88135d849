/*
 * Swaps a building's shadow by level: ShowShadow enables shadows[shadowId] and hides only the
 * entry just below it.
 */
using UnityEngine;

public class BuildingShadow : MonoBehaviour
{
	public GameObject[] shadows;

	private void Start()
	{
	}

	public void ShowShadow(int shadowId)
	{
		shadows[shadowId].SetActive(true);
		if (shadowId > 0)
		{
			shadows[shadowId - 1].SetActive(false);
		}
	}
}

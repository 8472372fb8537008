/*
 * Shows a store product's price in this object's UI Text, asking PurchasesManager for productId's
 * price on enable and in SetProductId. While the price reads "?", Update starts a retry that
 * fetches it again after one second.
 */
using UnityEngine;
using System.Collections;

public class PriceHelper : MonoBehaviour {

    public GameObject PurchaseManager;
    public string productId;

    private string price;
    private CompleteProject.PurchasesManager pm;

    bool cooldown = false;
    float coolDownTime = 1f;

    void OnEnable()
    {
        pm = PurchaseManager.GetComponent<CompleteProject.PurchasesManager>();
        price = pm.GetProductPrice(productId);

       GetComponent<UnityEngine.UI.Text>().text = price;
    }

    public void SetProductId(string id)
    {
        productId = id;
        price = pm.GetProductPrice(productId);

        this.GetComponent<UnityEngine.UI.Text>().text = price;
    }

	void Update () {
        if(price == "?" && !cooldown)
        {
            StartCoroutine(waitCour());
        }
	}

    IEnumerator waitCour()
    {
        cooldown = true;

        // Real time is used, so the one-second wait still passes when Time.timeScale is zero.
        float pauseEndTime = Time.realtimeSinceStartup + coolDownTime;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }

        price = pm.GetProductPrice(productId);
        this.GetComponent<UnityEngine.UI.Text>().text = price;

        cooldown = false;
    }
}

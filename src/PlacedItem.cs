/*
 * Sets up a networked placed item and expires it. Start unpacks the Hashtable that PlaceItem
 * passed as instantiation data, attaches the prop's prefab and any matching effect, and scales a
 * lifetime slider. Update counts the slider down, and only the owning client destroys the object
 * once the lifetime has passed.
 */
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlacedItem : MonoBehaviour
{
    public PhotonView PView;
    public string PropLink;
    private int Lifetime;
    private float startTime;
    public GameObject Canvas;
    public Slider LifetimeSlider;

    // Start is called before the first frame update
    void Start()
    {
        Hashtable hashtable = (Hashtable)PView.instantiationData[0];
        PropLink = hashtable["prop"].ToString();
        Lifetime = (int)hashtable["lifetime"];
        // startTime arrives boxed as a double, so it must be unboxed as double before it is
        // narrowed to float.
        startTime = (float)(double)hashtable["startTime"];

        LifetimeSlider.maxValue = Lifetime;
        LifetimeSlider.minValue = 0;

        var prefab = InvManager.instance.getPrefab(PropLink);
        if (prefab != null)
        {
            var instantiatedPrefab = GameObject.Instantiate<GameObject>(prefab, transform.position, Quaternion.identity);
            instantiatedPrefab.transform.SetParent(transform);
            instantiatedPrefab.transform.localScale = Vector3.one;
            // The attached copy's collider is made solid, and the canvas is raised to the top of
            // that collider.
            instantiatedPrefab.GetComponent<BoxCollider>().isTrigger = false;

            Canvas.transform.localPosition = new Vector3(0, instantiatedPrefab.GetComponent<BoxCollider>().size.y, 0);
        }

        // A lifetime of 0 hides the countdown canvas.
        Canvas.SetActive(Lifetime > 0);

        var effect = PlaceItem.Instance.GetItemEffect(PropLink);
        if (effect != null)
        {
            var instantiatedEffect = GameObject.Instantiate<GameObject>(effect.EffectPrefab);
            instantiatedEffect.transform.SetParent(transform);
            instantiatedEffect.transform.localPosition = Vector3.zero;
            instantiatedEffect.transform.localScale = Vector3.one;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the remaining seconds. For example, with a start of 100 and a lifetime of 30, the
        // slider shows 20 at network time 110.
        LifetimeSlider.value = startTime + Lifetime - (float)PhotonNetwork.time;

        // if i own this placed item, check if it should be destroyed
        if (PView.isMine && PhotonNetwork.time > startTime + Lifetime) {
            // Only the owner calls the networked destroy.
            PhotonNetwork.Destroy(gameObject);
        }
    }
}

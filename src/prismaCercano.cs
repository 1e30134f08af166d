/*
 * Moves prismaTransform to the latest Domo object this sphere touches, and back to destTransform
 * when that object leaves or is destroyed. While the player is in astral form the sphere is
 * switched off, unless detectorMSpot is set; with detectorMSpot set, it also stores MoswigSpot
 * positions on the player.
 */
using UnityEngine;

public class prismaCercano : MonoBehaviour
{
    [SerializeField] private Transform prismaTransform;
    public ThirdPersonChar Player;
    public Transform destTransform;
    private SphereCollider col;
    public float alasInactivas;
    public GameObject[] Alas;

    public GameObject alaRecolectada;


    public bool detectorMSpot;
    void Awake()
    {
        col = gameObject.GetComponent<SphereCollider>();
    }
    void Update()
    {
        if (Player.enAstral && !detectorMSpot)
        {
            col.enabled = false;
        }
        else
        {
            col.enabled = true;
        }
        // alaRecolectada reads as null once the Domo object is destroyed, so from then on the
        // prism is put back at destTransform every frame.
        if (alaRecolectada == null && prismaTransform != null)
        {
            prismaTransform.position = destTransform.position;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Domo"))
        {
            if (prismaTransform != null)
            {
                prismaTransform.position = other.transform.position;
            }            
            alaRecolectada = other.gameObject;

        }

        if (other.gameObject.CompareTag("MoswigSpot") && detectorMSpot)
        {
            Player.ultimoMoswigSpot = other.transform.position;           
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Domo") && prismaTransform != null)
        {
            prismaTransform.position = destTransform.position;
        }
    }
}

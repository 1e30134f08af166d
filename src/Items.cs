/*
 * A collectible that reacts to a non-astral player only once. If Alas is set it adds
 * sumaCargasEsfera to the sphere charges and counts a wing. If Simbolo is set it adds one to the
 * player's Simbolo. After tiempoParaDestruir seconds it spawns particles and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Items : MonoBehaviour
{
    //--References--//
    [SerializeField]
    float sumaCargasEsfera = 4;
    [SerializeField]
    GameObject particulas;
    [SerializeField]
    GameObject mapaIconoADestruir;
    [SerializeField]
    float tiempoParaDestruir;
    public Animator anim;

    public bool Simbolo;
    public bool Alas;
    /// <summary>
    /// Set on the first pickup, so repeat entries during the destroy delay give nothing more.
    /// </summary>
    bool recogido;

    void start()
    {
        anim = GetComponent<Animator>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            ThirdPersonChar player = other.GetComponent<ThirdPersonChar>();
            if (!player.enAstral && !recogido)
            {
                recogido = true;
                if (Alas)
                {
                    player.cargasEsferas = player.cargasEsferas + sumaCargasEsfera;
                    player.cantidadAlasRecolectadas++;

                }
                if (Simbolo)
                {
                    player.Simbolo++;
                }

                // Both flags can be set at once, which gives both rewards. Invoke calls Destruir
                // by name after the delay.
                Invoke("Destruir", tiempoParaDestruir);
            }
        }
    }
    public void Destruir()
    {
        Instantiate(particulas, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}

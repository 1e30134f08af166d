/*
 * Runs a bomb countdown for the Hum on the same object. ActivarBomba starts the beep and timer
 * sounds and ramps the beep pitch in parallel. After tiempoParaDetonar seconds it plays the
 * explosion and forces the player out of astral form. DesactivarBomba stops every coroutine,
 * cancelling the countdown and any ramp in progress.
 */
using System.Collections;
using UnityEngine;

public class HumBomba : MonoBehaviour
{
	[SerializeField]
	private float tiempoParaIniciarDetonacion=2;
	[SerializeField] private float tiempoParaDetonar = 5;
	[SerializeField] private float pitchFinal = 1.3f; // velocidad final
	[SerializeField] private float duracionPitchRamp = 1f; // duración del acc/desacc
	private ThirdPersonChar player;
	private float pitchInicial;
	[SerializeField] private AudioSource beep;
	[SerializeField] private AudioSource timer;

	private void Start()
	{
		player = GetComponent<Hum>().player;
		pitchInicial = beep.pitch;
	}


	public void ActivarBomba() {
		
		StartCoroutine(Detonar());
	}

	public void DesactivarBomba() { 
		// Sounds already playing are not stopped here, and the beep keeps whatever pitch the ramp
		// had reached.
		StopAllCoroutines();
	}

	IEnumerator Detonar() {
		beep.pitch = pitchInicial;
		beep.Play();
		StartCoroutine(ChangePitchOverTime());
		timer.Play();
		yield return new WaitForSeconds(tiempoParaDetonar);
		beep.Stop();
		timer.Stop();
		AudioManager.instance.Play("explosionHum");
		yield return new WaitForSeconds(0.3f); //doble wait porque en el primero se puede mandar a desactivar el gameobject ->HumBomba y no se haria el fx ni la desaparicion del radiante
		player.rad_rojo.SalirAstralExplotando();
		yield return null;
	}
	IEnumerator ChangePitchOverTime()
	{
		float startPitch = beep.pitch;
		float timer = 0f;

		while (timer < duracionPitchRamp)
		{
			// With a start pitch of 1, pitchFinal 1.3 and a 1 s ramp, half a second in gives 1.15.
			float newPitch = Mathf.Lerp(startPitch, pitchFinal, timer / duracionPitchRamp);
			beep.pitch = newPitch;
			timer += Time.deltaTime;
			yield return null;
		}

		beep.pitch = pitchFinal; // Asegura que quede en el valor final
	}
}

/*
 * Links pairs of trigger zones. When a Player enters one that has a linked `other`, the player is
 * snapped to this zone's centre at its own height. The linked zone then runs a coroutine that
 * hides and freezes the player and tweens it across. Afterwards it restores the player and gives
 * back its earlier velocity. `_justTeleportedHere` on the destination keeps the arrival from
 * sending the player straight back, until it leaves that trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public GameObject particleSystemObject;
    public Teleport other;

    private AudioSource _audio;
    private bool _justTeleportedHere = false;

    public void TeleportHere(Player player)
    {
        // Set before the move starts, so this zone's OnTriggerEnter ignores the incoming player.
        _justTeleportedHere = true;

        StartCoroutine(TeleportRoutine(player));
    }

    private IEnumerator TeleportRoutine(Player player)
    {
        _audio.Play();

        // Read before the rigidbody turns kinematic, then given back as a VelocityChange once it
        // is dynamic again.
        var vel = player.rigidbody.velocity;

        player.beingTeleported = true;
        // Held until 0.25 s after StartMove, so the whole hold lasts 0.5 + teleportTime + 0.5 +
        // 0.25 seconds; with teleportTime 1 that is 2.25 s.
        player.controllers += 1;

        player.mainCollider.enabled = false;
        player.rigidbody.isKinematic = true;
        player.meshRenderer.enabled = false;
        player.trailRenderer.enabled = false;
        player.lineRenderer.enabled = false;
        player.tapCollider.tapCollider.enabled = false;
        player.coinMagnet.enabled = false;

        player.teleportParticleSystem.Play();

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(DoParticles());

        var movePos = transform.position;
        // Only x and z come from this zone, so the player keeps its height.
        movePos.y = player.transform.position.y;

        LeanTween.move(player.gameObject, movePos, player.teleportTime)
            .setEase(LeanTweenType.easeInOutSine);

        yield return new WaitForSeconds(player.teleportTime);

        yield return new WaitForSeconds(0.5f);

        player.beingTeleported = false;

        player.mainCollider.enabled = true;
        player.rigidbody.isKinematic = false;
        player.rigidbody.AddForce(vel, ForceMode.VelocityChange);
        player.meshRenderer.enabled = true;
        player.trailRenderer.enabled = true;
        player.lineRenderer.enabled = true;
        player.tapCollider.tapCollider.enabled = true;
        player.coinMagnet.enabled = true;

        player.teleportParticleSystem.Stop();
        player.StartMove();

        yield return new WaitForSeconds(0.25f);

        player.controllers -= 1;
    }

    private IEnumerator DoParticles()
    {
        particleSystemObject.SetActive(true);

        yield return new WaitForSeconds(2.5f);

        particleSystemObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Without a linked zone nothing happens, and a freshly arrived player is ignored until
        // OnTriggerExit clears the flag.
        if (other == null || _justTeleportedHere)
        {
            return;
        }

        var player = collider.GetComponent<Player>();

        if (player)
        {
            var pos = transform.position;
            pos.y = player.transform.position.y;
            player.transform.position = pos;
            other.TeleportHere(player);
            StartCoroutine(DoParticles());
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        var player = collider.GetComponent<Player>();

        if (player && _justTeleportedHere)
        {
            _justTeleportedHere = false;
        }
    }

    void OnEnable()
    {
        // TeleportRoutine plays this source, so the zone must be enabled first.
        _audio = GetComponent<AudioSource>();
    }
}

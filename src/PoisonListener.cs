/*
 * Flashes the renderer's _RimColor to red and back when a PoisonEvent arrives, each half taking
 * about half a second. It starts from the rim colour read at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoisonListener : MonoBehaviour
{

    private Renderer meshRenderer;
    private Color rimColor;
    private float timer = 0f;

    private void Start()
    {
        meshRenderer = GetComponent<Renderer>();
        rimColor = meshRenderer.material.GetColor("_RimColor");
        EventManager.Instance.AddListener<PoisonEvent>(ActivatePoison);
    }

    private void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<PoisonEvent>(ActivatePoison);
        }
    }

    private void ActivatePoison(PoisonEvent e)
    {
        StartCoroutine(FlashingRed());
    }

    IEnumerator FlashingRed()
    {
        while (timer <= 1)
        {
            // Dividing deltaTime by 0.5 makes timer reach 1 in 0.5 seconds.
            timer += Time.deltaTime / 0.5f;
            Color c = Color.Lerp(rimColor, Color.red, timer);
            meshRenderer.material.SetColor("_RimColor", c);

            yield return null;
        }
        // timer is a field, so it is reset here and again at the end to start each phase from 0.
        timer = 0;

        while (timer <= 1)
        {
            timer += Time.deltaTime / 0.5f;
            Color c = Color.Lerp(Color.red, rimColor, timer);
            meshRenderer.material.SetColor("_RimColor", c);

            yield return null;
        }

        timer = 0;
    }
}

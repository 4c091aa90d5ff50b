/*
 * Plays the plant-tree particle for one PlantTreeView and returns this object to the
 * "ParticlePlantTree" pool when the stop event names that same view. Init must bind the view
 * before that event is raised.
 */
using DG.Tweening;
using UnityEngine;

public class ParticlePlantTree : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem plantParticle;

    private PlantTreeView thisPlantTreeView;

    private void Start()
    {
        EventDispacher<PlantTreeView>.AddListener(EventName.On_Stop_Plant_Tree_Particle, OnStopPlantWaitting);
    }

    private void OnDestroy()
    {
        EventDispacher<PlantTreeView>.RemoveListener(EventName.On_Stop_Plant_Tree_Particle, OnStopPlantWaitting);
    }

    private void OnStopPlantWaitting(PlantTreeView plantTreeView)
    {
        // Every live instance receives the event, so this reference comparison limits the despawn
        // to the instance bound to the given view.
        if (thisPlantTreeView == plantTreeView)
            ObjectPoolManager.instance._Pool["ParticlePlantTree"]
                             .DeSpawn(gameObject);
    }

    public void Init(PlantTreeView plantTreeView)
    {
        thisPlantTreeView = plantTreeView;
        plantParticle.Play(true);
    }
}

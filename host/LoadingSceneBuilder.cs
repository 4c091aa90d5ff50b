using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The Loading scene: the persistent loading overlay with its bar, the sound manager and the
    /// config manager, which all stay across the load of Home.
    /// </summary>
    public static class LoadingSceneBuilder
    {
        public static void Build()
        {
            GameObject config = Wire.Child(null, "GameConfigManager");
            config.AddComponent<GameConfigManager>();
            // The remote config is fetched while loading, so Home starts with its values.
            config.AddComponent<LorleRo.MyFirebase>();
            // Before Home wakes: a start whose tutorial is not done clears the saved game, so Home
            // loads fresh and the tutorial begins again.
            Wire.Child<TutorialCheckHomeScene>(null, "TutorialCheckHomeScene");
            GameObject sound = Wire.Child(null, "SoundManager");
            SoundManager soundManager = sound.AddComponent<SoundManager>();
            // The music and the booster and bird sounds loop, as their sources are set in the editor.
            foreach (string field in new[] { "backGroundSound", "boosterAudioSource", "birdLoopAudioSource" })
            {
                AudioSource source = Wire.Child<AudioSource>(sound, field);
                source.loop = true;
                Wire.Set(soundManager, field, source);
            }
            Placeholders.Fill(sound);

            GameObject root = Wire.Screen("LoadingScene");
            LoadingScene loading = root.AddComponent<LoadingScene>();
            GameObject group = Wire.Child(root, "LoadingGroup");
            Wire.Child<Image>(group, "Background");
            RectTransform container = Wire.Child<Image>(group, "ProgressContainer").rectTransform;
            container.sizeDelta = new Vector2(800, 40);
            RectTransform bar = Wire.Child<Image>(container.gameObject, "ProgressBar").rectTransform;
            bar.sizeDelta = new Vector2(0, 40);
            SkeletonGraphic anim = Wire.Child<SkeletonGraphic>(group, "LoadingAnim");
            Wire.Set(loading, "loadingGroup", group);
            Wire.Set(loading, "progressContainerTrans", container);
            Wire.Set(loading, "progressImageTrans", bar);
            Wire.Set(loading, "loadingAnim", anim);
            Wire.Set(loading, "loadingAnimation", "loading");
        }
    }
}

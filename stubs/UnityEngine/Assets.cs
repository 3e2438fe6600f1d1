// Stand-in for Unity's assets and media components (AssetBundle, Sprite, AudioClip, Material,
// TextAsset, Camera, AudioSource, Animation): not the real engine. Nothing is decoded or played;
// assets are blank placeholders named after what was asked.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    public class TextAsset : Object
    {
        readonly string _text;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            _text = text;
        }

        public string text { get { return _text; } }
    }

    public class AssetBundle : Object
    {
        // A blank Sprite named after the asset path.
        public Object LoadAsset(string name)
        {
            Sprite s = new Sprite();
            s.name = name;
            return s;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.loaded = LoadAsset(name);
            return r;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class Camera : Behaviour
    {
    }

    // Clips are blank and have no length: a clip plays only while it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;

        public bool isPlaying { get { return playing && loop && clip != null; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Animation : Behaviour
    {
        public bool Play()
        {
            return true;
        }

        public void Stop()
        {
        }
    }
}

// Stand-in for the engine's AudioClip and AudioSource: there is no sound device, so nothing ever plays.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }

        /// <summary>Nothing plays without a sound device.</summary>
        public void Play()
        {
        }

        /// <summary>Always false: nothing plays.</summary>
        public bool isPlaying => false;
    }
}

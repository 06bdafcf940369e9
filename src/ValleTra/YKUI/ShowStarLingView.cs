/*
 * Gives cached access to a star particle system and a text label found at fixed paths under
 * Controller/Magic2 below this component's transform. Each one is searched for on first read and
 * kept until the cached reference compares equal to null.
 */
namespace ValleTra.YKUI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ShowStarLingView : MonoBehaviour
    {
        private Transform myTransform;
        private Text startText;

        private ParticleSystem starParticleSystems;

        public ParticleSystem StarParticleSystems
        {
            get
            {
                if (this.starParticleSystems == null)
                {
                    // If any level of the path is missing, Find returns null and GetComponent
                    // throws, so the prefab must keep this exact nesting.
                    this.starParticleSystems = this.MyTransform1.Find("Controller/Magic2/star1").GetComponent<ParticleSystem>();
                }
                return this.starParticleSystems;
            }
        }

        public Text StartText
        {
            get
            {
                if (this.startText == null)
                {
                    // The label sits under Controller/Magic2/Image rather than beside star1, so
                    // the two lookups share only their first two path levels.
                    this.startText = this.MyTransform1.Find("Controller/Magic2/Image/Text").GetComponent<Text>();
                }
                return this.startText;
            }
        }

        public Transform MyTransform1
        {
            get
            {
                if (this.myTransform == null)
                {
                    this.myTransform = base.transform;
                }
                return this.myTransform;
            }
        }
    }
}

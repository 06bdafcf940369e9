/*
 * Animates the vertex heights of this object's mesh every frame and then rebuilds its normals so
 * lighting follows the moving surface. Start caches the mesh and draws one random ping-pong length
 * per vertex from range. Update either offsets a saved copy of the original vertices with a sine
 * wave plus Perlin noise, or, in low-poly mode, overwrites each vertex height with its own
 * ping-pong value. Start must run before Update, because Update relies on _mesh and randomTimes.
 */
using UnityEngine;

namespace SceneTools_QY
{
    public class NormalNoiseWave : MonoBehaviour
    {
        public float Scale = 0.1f;
        public float Speed = 1.0f;

        public float NoiseStrength = 1f;
        public float NoiseWalk = 1f;
        public Vector2 range = new Vector2 (0.1f,1);
        public bool m_lowPolyWave;

        private Vector3[] _baseHeight;
        private Mesh _mesh;
        /// <summary>
        /// One ping-pong length per vertex, indexed the same way as the mesh vertices. Each value
        /// is drawn once from range.x to range.y and is only used in low-poly mode.
        /// </summary>
        private float[] randomTimes;
        void Start(){
            _mesh = GetComponent<MeshFilter>().mesh;
            randomTimes = new float[_mesh.vertices.Length];
            for (int i = 0; i < _mesh.vertices.Length;++i){
                randomTimes[i] = Random.Range(range.x,range.y);
            }
        }


        void Update()
        {
            // The vertices are copied on the first frame only. The smooth wave therefore always
            // offsets from the original shape and never adds onto the last frame's result.
            if (_baseHeight == null)
                _baseHeight = _mesh.vertices;
            if(!m_lowPolyWave){
                var displacedVertices = new Vector3[_baseHeight.Length];

                for (var i = 0; i < displacedVertices.Length; i++)
                {
                    var v = _baseHeight[i];

                    // The phase is shifted by the sum of the vertex's base coordinates, so
                    // different vertices rise and fall at different times. The added height swings
                    // between -Scale and +Scale.
                    v.y += Mathf.Sin(Time.time * Speed + _baseHeight[i].x + _baseHeight[i].y + _baseHeight[i].z) * Scale;
                    // PerlinNoise returns roughly 0 to 1, so this lifts the vertex by up to about
                    // NoiseStrength. NoiseWalk shifts the sample along x, and a slow sine drifts
                    // it along y over time.
                    v.y += Mathf.PerlinNoise(_baseHeight[i].x + NoiseWalk, _baseHeight[i].y + Mathf.Sin(Time.time * 0.1f)) * NoiseStrength;

                    displacedVertices[i] = v;
                }

                _mesh.vertices = displacedVertices;
            }else{  
                _mesh = GetComponent<MeshFilter>().mesh;

                var verts = _mesh.vertices;
                var normals = _mesh.normals;

                for (var i = 0; i < verts.Length; i++)
                {
                    // Height bounces between 0 and randomTimes[i]. For example, with Speed 1 and a
                    // length of 0.5, the height is 0.3 at time 0.7, and 0.5 at time 0.5.
                    verts[i].y = 1f * Mathf.PingPong(Time.time * Speed,randomTimes[i]);
                }
                _mesh.vertices = verts;
            }
           
            // Runs after either branch, because both branches have just changed vertex positions.
            _mesh.RecalculateNormals();
        }
    }
}

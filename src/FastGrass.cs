using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws a grass patch as particles from a ParticleEmitter, placing each particle at a stored
/// position. Start registers the patch in a static list, emits packedGrassCount particles (half
/// that when halfMe is set), and raises a flag so the next Update writes sizes, positions and UV
/// tiles once. The static FixedUpdate ticks each registered patch. Each tick shows the renderer
/// only while the camera is within 240 units, which is 57600 squared.
/// </summary>
public class FastGrass : MonoBehaviour
{
	/// <summary>
	/// This list is shared by all patches, and the static FixedUpdate skips null entries.
	/// </summary>
	private static List<FastGrass> _fastGrassList = new List<FastGrass> ();
	public Material[] myMaterial;

	public float sizeX = 0.5f;
	public float sizeY = 0.5f;

	public float offsetX;
	public float offsetY;

	public List<float> xPositions = new List<float>();
	public List<float> yPositions = new List<float>();
	public List<float> zPositions = new List<float>();

	public float m_GrassSize = 0.5f;
	public bool noRandom;
	public bool m_UseLocalPosition;

	private ParticleEmitter _emitter;
	private ParticleRenderer _renderer;

	public const int MAX_GRASS = 5000;
	
	public int packedGrassCount = 0;

	private int _currentGrassCount;

	private bool halfMe;

	Particle[] _particles;

	public static void FixedUpdate ()
	{
		for (int i = 0; i < _fastGrassList.Count; i++) {
			if (_fastGrassList [i] != null) {
				_fastGrassList [i].FixedTick ();
			}
		}
	}

	private void Start ()
	{
		if (!_fastGrassList.Contains (this)) {
			_fastGrassList.Add (this);
		}

		_emitter = this.GetComponent<ParticleEmitter> ();
		_renderer = this.GetComponent<ParticleRenderer> ();

		_particles = particleEmitter.particles;

		// begin patch grass
		_currentGrassCount = packedGrassCount;
		// When the count is halved, Update reads every second stored position, so the position
		// lists keep their full length.
		if (halfMe) {
			_currentGrassCount /= 2;
		}
		_emitter.maxEmission = _currentGrassCount;
		_emitter.minEmission = _currentGrassCount;
		_emitter.enabled = true;
		_emitter.Emit (_currentGrassCount);
		_renderer.enabled = true;

		_canInitialise = true;
		// end patch grass
	}

	private bool lastClose = false;

	private void FixedTick ()
	{

		if (Motorcycle_Controller.self.goodToGo) {

			float maxSqrDistance = 57600f;
			bool currentClose = false;


			float sqrMag = (CameraFollow2D.self.transform.position - transform.position).sqrMagnitude;

			if (Motorcycle_Controller.self.goodToGo) {
				if (sqrMag < maxSqrDistance) {
					currentClose = true;
				} else {
					currentClose = false;
				}
			}

			if (_renderer.enabled != currentClose) {
				_renderer.enabled = currentClose;
			}

			if (currentClose) {
				// UV tiles are rebuilt here only when none are set, and only after the one-time
				// Update setup or in the editor.
				if (!_canInitialise || Persistent.inEditor) {
					if (_renderer.uvTiles.Length <= 0) {
						Debug.Log ("TODO://updating offsets");
						updateOffsets ();
					}
				}
			}
			lastClose = currentClose; 
		}
	}

	private void Reset ()
	{
		Debug.Log ("TODO://updating offsets via reset");
		updateOffsets ();
	}


	private void updateOffsets ()
	{
		// Every particle gets the same UV rectangle, so all blades show one texture region set by
		// the offsets and sizes.
		Rect[] uvTiles = new Rect[_particles.Length];
		
		for (int i = 0; i < _particles.Length; i++) {
			uvTiles [i] = new Rect (offsetX, offsetY, sizeX, sizeY);
		}
		
		_renderer.uvTiles = uvTiles;
	}

	private bool _canInitialise;

	float xPos;
	float yPos;
	float zPos;

	void Update(){

		if (_canInitialise) {
			_canInitialise = false;


			// The emitted particles are read into an array, edited, and then written back to the
			// emitter at the end.
			_particles = particleEmitter.particles;

			for (int i = 0; i < _particles.Length; ++i) {
				// With halfMe, particle i uses stored entry 2i.
				int mul = i;
				if(halfMe){
					mul *= 2;
				}
				xPos = xPositions [mul];
				yPos = yPositions [mul];
				zPos = zPositions [mul];
				
				// Size runs from m_GrassSize to 1.5 times that value, and the particle is raised
				// by half its size; with noRandom there is no lift and the size is fixed, for
				// example 0.75 for the default 0.5.
				float localSize = m_GrassSize + Random.value * m_GrassSize * 0.5f;
				float localYOffset = localSize * 0.5f;
				
				if (noRandom) {
					localSize = m_GrassSize + m_GrassSize * 0.5f;
					localYOffset = 0;
				}
				
				_particles [i].size = localSize;
				_particles [i].position = new Vector3 (xPos, yPos + localYOffset, zPos);
				
				// Stored positions then act as offsets from the patch's world position.
				if (m_UseLocalPosition) {
					_particles [i].position += transform.position;
				}
			}
		
			updateOffsets ();
		
			_emitter.particles = _particles;
		}
	}
}

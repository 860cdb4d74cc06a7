// Stand-in for Unity's small built-in components: AudioSource, Renderer, MeshRenderer, MeshFilter, ParticleEmitter, ParticleAnimator, GUITexture. They hold values only.
namespace UnityEngine {
public class AudioSource : Behaviour {
	public AudioClip clip { get; set; }
	public bool mute { get; set; }
	public bool loop { get; set; }
	/// <summary>
	/// Plays nothing here, unlike Unity, which starts the clip; PlayOneShot likewise does nothing.
	/// </summary>
	public void Play() { }
	public void PlayOneShot(AudioClip clip) { }
}
public class Renderer : Component {
	public bool enabled { get; set; } = true;
}
public class MeshRenderer : Renderer { }
public class MeshFilter : Component {
	Mesh _mesh;
	public Mesh mesh { get => _mesh ?? (_mesh = new Mesh()); set => _mesh = value; }
	public Mesh sharedMesh => _mesh;
}
public class ParticleEmitter : Component {
	public bool emit { get; set; } = true;
	public float minEnergy { get; set; } = 3;
	public float maxEnergy { get; set; } = 3;
}
public class ParticleAnimator : Component {
	public float sizeGrow { get; set; }
	public bool autodestruct { get; set; }
}
public class GUITexture : Behaviour {
	public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public Texture texture { get; set; }
}
}

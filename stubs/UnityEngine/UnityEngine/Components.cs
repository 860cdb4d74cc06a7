// Stand-in for Unity's small built-in components: AudioSource, Renderer, MeshRenderer, MeshFilter, ParticleEmitter, ParticleAnimator, GUITexture. They hold values only.
namespace UnityEngine {
public class AudioSource : Behaviour {
	public AudioClip clip { get; set; }
	public bool mute { get; set; }
	public bool loop { get; set; }
	public bool playOnAwake { get; set; } = true;
	public float volume { get; set; } = 1;
	public float pitch { get; set; } = 1;
	public bool isPlaying { get; private set; }
	public void Play() => isPlaying = clip != null;
	public void Stop() => isPlaying = false;
	public void Pause() => isPlaying = false;
	public void PlayOneShot(AudioClip clip) { }
	public void PlayOneShot(AudioClip clip, float volumeScale) { }
}
public class Renderer : Component {
	public bool enabled { get; set; } = true;
	public Material material { get => sharedMaterial ?? (sharedMaterial = new Material()); set => sharedMaterial = value; }
	public Material sharedMaterial { get; set; }
	public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
}
public class MeshRenderer : Renderer { }
public class MeshFilter : Component {
	Mesh _mesh;
	public Mesh mesh { get => _mesh ?? (_mesh = new Mesh()); set => _mesh = value; }
	public Mesh sharedMesh { get => _mesh; set => _mesh = value; }
}
public class ParticleEmitter : Component {
	public bool enabled { get; set; } = true;
	public bool emit { get; set; } = true;
	public float minEnergy { get; set; } = 3;
	public float maxEnergy { get; set; } = 3;
	public float minSize { get; set; } = 0.1f;
	public float maxSize { get; set; } = 0.1f;
	public void Emit() { }
	public void Emit(int count) { }
	public void ClearParticles() { }
}
public class ParticleAnimator : Component {
	public float sizeGrow { get; set; }
	public bool autodestruct { get; set; }
}
public class GUITexture : Behaviour {
	public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public Texture texture { get; set; }
	public Rect pixelInset { get; set; }
}
}

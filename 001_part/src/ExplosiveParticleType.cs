// The pooled explosion effects a grenade picks; None means it brings its own explosion prefab.
public enum ExplosiveParticleType
{
	None,
	Grenade,
	Smoke
}

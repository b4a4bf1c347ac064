// Anything with health that can carry a HUD health bar.
public interface IActor
{
}

/*
 * Kind of ground under the player. Footsteps keeps a reference; the ground tag read by its ray
 * decides the clip.
 */
public class TerrainDetector
{
}

// Flight values of a drone, handed to IDrone.InitDrone.
public class DroneInfo
{
    public float speed;
    public float health;
    public float reload;

    public DroneInfo(float speed, float health, float reload)
    {
        this.speed = speed;
        this.health = health;
        this.reload = reload;
    }
}

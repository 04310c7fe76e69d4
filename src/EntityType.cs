/// <summary>
/// Lists the seven entity kinds that EntityDefinition and PlayerDeathInfo refer to.
/// </summary>
public enum EntityType
{
    Triangle,
    Circle,
    Rectangle,
    Cannon,
    Projectile,
    PerimeterCannon,
    Rebound
}

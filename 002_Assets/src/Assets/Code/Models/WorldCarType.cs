/*
 * Lists the vehicle kinds, from cars and motorcycles to boats, sleds and ponies.
 */
namespace Assets.Code.Models {
  public enum WorldCarType {
    Car,
    Motorcycle,
    WinterMotorcycle,
    Boat,
    MonsterTruck,
    Sled,
    Pony,
    ShootingBoat
  }
}

/*
 * One material per train part type, read by TrainWagonPartsBinding to paint wagon renderers.
 */
using UnityEngine;

namespace Assets.Code.Cars {
  public class TrainColorsBinding : MonoBehaviour {
    public Material wheels;
    public Material wheelProtection;
    public Material bigRoof;
    public Material door;
    public Material frame;
    public Material halfWall;
    public Material box;
    public Material smallRoof;
    public Material trunk;
  }
}

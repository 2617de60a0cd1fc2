using System.Reflection;
using Assets.Code;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class PlayTests {
  public PlayTests() { EngineHost.reset(); }

  const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
  static void set(object o, System.Type t, string field, object value) => t.GetField(field, all).SetValue(o, value);

  // A car with a body and two wheels, each wheel on a motor joint.
  static Car car(out WheelJoint2D joint) {
    var c = new GameObject("car").AddComponent<Car>();
    c.body = c.gameObject.AddComponent<Rigidbody2D>();
    Rigidbody2D wheel(string name, float x) {
      var w = new GameObject(name).AddComponent<Rigidbody2D>();
      w.transform.SetParent(c.transform, false);
      w.transform.localPosition = new Vector3(x, -1, 0);
      return w;
    }
    var left = wheel("wheel left", -1);
    set(c, typeof(BaseCarWithWheels), "_leftWheel", left);
    set(c, typeof(BaseCarWithWheels), "_rightWheel", wheel("wheel right", 1));
    joint = left.gameObject.AddComponent<WheelJoint2D>();
    joint.useMotor = true;
    c.init(true, F.none<uint>(), F.none<System.Tpl<CarSprites, AudioMixerGroup>>(), new LevelNumber(1));
    return c;
  }

  [Fact]
  public void accelerateForwardFromRestDrivesTheMotorsAndPushes() {
    var c = car(out var joint);
    c.setInput(BaseCar.DriveMode.AccelerateForward, 0);
    EngineHost.fixedStep();
    Assert.Equal(-c.wheelSpeed, joint.motor.motorSpeed);
    Assert.True(joint.useMotor);
    Assert.Equal(new Vector2(c.forceRight * Time.fixedDeltaTime, 0), c.body.velocity);
    Assert.True(c.startedDriving);
  }

  [Fact]
  public void aCarLyingOnItsRoofLosesAfterTheDelay() {
    var c = car(out _);
    c.body.transform.eulerAngles = new Vector3(0, 0, 180);
    for (var i = 0; i < 190; i++) {
      EngineHost.sendMessage(c.gameObject, "OnCollisionStay2D", new Collision2D());
      EngineHost.fixedStep();
    }
    Assert.False(c.lost);
    for (var i = 0; i < 20; i++) {
      EngineHost.sendMessage(c.gameObject, "OnCollisionStay2D", new Collision2D());
      EngineHost.fixedStep();
    }
    Assert.True(c.lost);
  }

  [Fact]
  public void aFullTurnInTheAirIsABackflipAndAGroundTouchLandsTheCar() {
    var c = car(out _);
    var flips = 0;
    c.flipPerformed.subscribe(t => { if (t._1) flips += t._2; });
    foreach (var z in new[] { 0, 0, 0, 90, 180, 270, 0 }) {
      c.body.transform.eulerAngles = new Vector3(0, 0, z);
      EngineHost.fixedStep();
    }
    Assert.Equal(1, c.backflips.value);
    Assert.Equal(1, flips);
    Assert.True(c.wheelsInAir);

    EngineHost.sendMessage(c.leftWheel.gameObject, "OnCollisionEnter2D", new Collision2D());
    EngineHost.fixedStep();
    Assert.False(c.wheelsInAir);
  }
}

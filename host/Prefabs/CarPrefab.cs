// Host car prefab: a drivable vehicle built in code (Car, seats with their sitting poses, doors, four wheels).
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    // "Jeep": Car, GenericInputHandler, VehicleSoundHandler, the body rigidbody (mainRig) and its
    // Damagable (hits play "DamageSmoke"; out of life Car.Die and "WreckFire"; CarPostDeathExplosion sets off
    // "WreckExplosion" on the wreck's next hard hit); "DriverSeat" (drives: inputHandler set) and "PassengerSeat", each a Seat with an
    // exit point and an inactive sitting pose of body-part markers; a CarDoor on a joint; "Wheels"
    // holding four Wheel rigidbodies with sphere colliders and collision checkers.
    public static class CarPrefab
    {
        public static GameObject Build(Transform parent)
        {
            GameObject car = SceneKit.Child("Jeep", parent);
            Rigidbody body = PrefabKit.Body(car, 800f, 0.1f, 0.5f);
            // Drive forces push at the wheels: the mass centre sits at wheel height so they do not pitch the car up.
            body.centerOfMass = new Vector3(0f, -0.4f, 0f);
            PrefabKit.Box(car, new Vector3(2f, 1f, 4f));
            PrefabKit.Mesh(SceneKit.Child("Model", car.transform), "Jeep");
            GenericInputHandler input = car.AddComponent<GenericInputHandler>();
            car.AddComponent<VehicleSoundHandler>();
            Car drive = car.AddComponent<Car>();
            drive.mainRig = body;
            drive.driftCurveGas = SceneKit.Curve(0f, 1f, 1f, 1f);
            drive.driftBreakForceCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            drive.driftVecloityForceCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            drive.driftTurnCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            drive.lowSpeedGripCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            drive.speedTurnCurve = SceneKit.Curve(0f, 1f, 30f, 0.5f);
            drive.useWheelToTurnCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            drive.forwardForceMultiplier = 20f;
            drive.turnTorque = 3f;
            Damagable damagable = car.AddComponent<Damagable>();
            damagable.health = 500f;
            damagable.outOfLiveEvent = new UnityEvent();
            damagable.damageEvent = new UnityEvent();
            CarPostDeathExplosion wreck = car.AddComponent<CarPostDeathExplosion>();
            wreck.collisionEvent = new UnityEvent();
            // The editor's persistent listeners: a hit shows smoke; out of life the car dies (no more driving) and
            // burns; the wreck's next hard hit blows it up where it hit.
            GameObject smoke = SceneKit.Child("DamageSmoke", car.transform, new Vector3(0f, 0.6f, 1.6f));
            PrefabKit.Link(damagable, "damageEvent", smoke.AddComponent<ParticleSystem>(), "Play");
            PrefabKit.Link(damagable, "outOfLiveEvent", drive, "Die");
            GameObject fire = SceneKit.Child("WreckFire", car.transform, new Vector3(0f, 0.6f, 0f));
            PrefabKit.Link(damagable, "outOfLiveEvent", fire.AddComponent<ParticleSystem>(), "Play");
            GameObject blast = SceneKit.Child("WreckExplosion", car.transform);
            Explosion explosion = blast.AddComponent<Explosion>();
            explosion.radius = 6f;
            explosion.damage = 40f;
            explosion.force = 500f;
            wreck.transformToMoveToCollisionPoint = blast.transform;
            PrefabKit.Link(wreck, "collisionEvent", explosion, "Explode");

            Seat driver = MakeSeat(car.transform, "DriverSeat", new Vector3(-0.5f, 0.6f, 0.2f), body);
            driver.inputHandler = input;
            Seat passenger = MakeSeat(car.transform, "PassengerSeat", new Vector3(0.5f, 0.6f, 0.2f), body);
            car.AddComponent<EjectPlayersOnCollision>().seats = new[] { driver, passenger };

            GameObject door = SceneKit.Child("DoorLeft", car.transform, new Vector3(-1f, 0.5f, 0.2f));
            PrefabKit.Body(door, 20f, 0.5f, 0.5f);
            PrefabKit.Box(door, new Vector3(0.1f, 0.8f, 1f));
            PrefabKit.Joint(door, body, 70f);
            CarDoor carDoor = door.AddComponent<CarDoor>();
            carDoor.jointSettingsOpen = new JointSettings();
            carDoor.jointSettingsOpen.maxX = 70f;
            carDoor.jointSettingsClosed = new JointSettings();
            driver.door = carDoor;

            GameObject wheels = SceneKit.Child("Wheels", car.transform);
            float[] xs = { -1f, 1f, -1f, 1f };
            float[] zs = { 1.4f, 1.4f, -1.4f, -1.4f };
            for (int i = 0; i < 4; i++)
            {
                GameObject wheel = SceneKit.Child("Wheel" + i, wheels.transform, new Vector3(xs[i], -0.4f, zs[i]));
                PrefabKit.Body(wheel, 20f, 0.1f, 0.1f);
                PrefabKit.Sphere(wheel, 0.4f);
                // A wheel rolls freely on its joint.
                ConfigurableJoint axle = PrefabKit.Joint(wheel, body, 30f);
                axle.angularXMotion = axle.angularYMotion = axle.angularZMotion = ConfigurableJointMotion.Free;
                wheel.AddComponent<CollisionChecker>();
                SceneKit.Child("Tire", wheel.transform);
                Wheel w = wheel.AddComponent<Wheel>();
                w.tire = wheel.transform.GetChild(0).gameObject;
            }
            PrefabKit.Fill(car);
            return car;
        }

        private static Seat MakeSeat(Transform car, string name, Vector3 position, Rigidbody body)
        {
            GameObject go = SceneKit.Child(name, car, position);
            PrefabKit.Box(go, new Vector3(0.6f, 0.6f, 0.6f)).isTrigger = true;
            Seat seat = go.AddComponent<Seat>();
            seat.hipConnectionRig = body;
            seat.inheritVelocityFromRig = body;
            seat.leaveSeatEvent = new UnityEvent();
            seat.enterSeatEvent = new UnityEvent();
            seat.onInteract = new UnityEvent();
            SceneKit.Child("Exit", go.transform, new Vector3(position.x < 0f ? -1.5f : 1.5f, 0f, 0f)).AddComponent<SeatExit>();
            // The pose the sitting body's parts are pulled to.
            GameObject pose = SceneKit.Inactive(SceneKit.Child("SitPose", go.transform));
            Transform hip = Marker<Hip>("Hip", pose.transform, new Vector3(0f, 0f, 0f));
            Transform torso = Marker<Torso>("Torso", hip, new Vector3(0f, 0.45f, 0f));
            Marker<Head>("Head", torso, new Vector3(0f, 0.55f, 0f));
            Transform armLeft = Marker<ArmLeft>("ArmLeft", torso, new Vector3(-0.4f, 0.1f, 0.2f));
            Marker<HandLeft>("HandLeft", armLeft, new Vector3(0f, 0f, 0.3f));
            Transform armRight = Marker<ArmRight>("ArmRight", torso, new Vector3(0.4f, 0.1f, 0.2f));
            Marker<HandRight>("HandRight", armRight, new Vector3(0f, 0f, 0.3f));
            Transform legLeft = Marker<LegLeft>("LegLeft", hip, new Vector3(-0.15f, 0f, 0.35f));
            Transform kneeLeft = Marker<KneeLeft>("KneeLeft", legLeft, new Vector3(0f, -0.1f, 0.3f));
            Marker<FootLeft>("FootLeft", kneeLeft, new Vector3(0f, -0.4f, 0f));
            Transform legRight = Marker<LegRight>("LegRight", hip, new Vector3(0.15f, 0f, 0.35f));
            Transform kneeRight = Marker<KneeRight>("KneeRight", legRight, new Vector3(0f, -0.1f, 0.3f));
            Marker<FootRight>("FootRight", kneeRight, new Vector3(0f, -0.4f, 0f));
            return seat;
        }

        private static Transform Marker<T>(string name, Transform parent, Vector3 position) where T : Component
        {
            GameObject go = SceneKit.Child(name, parent, position);
            go.AddComponent<T>();
            return go.transform;
        }
    }
}

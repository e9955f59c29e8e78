// The world: ground, fireworks and props under FireworksManager, and the other scene objects (see the
// layout at the top of SceneBuilder.cs).
using DarkTonic.MasterAudio;
using DestroyIt;
using FireworksGame;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// This depends on _physicsTool from BuildPlayer and on the prefab and metadata fields used
    /// below. Cakes, props and the propane tank go under FireworksManager. Everything else hangs
    /// directly off the scene.
    /// </summary>
    static void BuildWorld(GameObject scene)
    {
        // A box 1 thick with centre offset 0, placed at y = -0.5, has its top face at y = 0, so
        // everything placed at y = 0 rests on it. It covers 60 by 60.
        var ground = Obj("Ground", scene, 0, -0.5f, 0);
        Box(ground, 60f, 1f, 60f, 0f);
        Mesh(ground, "Grass");

        // Not under the moving tool, so its line and sphere stay where it puts them; the sphere shows at
        // the origin until the physics gun's Start resets the marker.
        var marker = Obj("PlacementMarker", scene);
        Add<LineRenderer>(marker);
        var placementMarker = Add<PlacementMarker>(marker);
        Set(placementMarker, "_lineMaterial", new Material("PlacementMarker"));
        Set(placementMarker, "_collisionLayers", LookMask);
        // This sets the marker on the physics gun built in BuildPlayer.
        Set(_physicsTool, "_placementMarker", placementMarker);

        Add<ObjectPool>(Obj("ObjectPool", scene));

        var fireworks = Obj("FireworksManager", scene);
        Add<FireworksManager>(fireworks);
        // CakeA is at (0, 0, 3) and CakeB is 1.5 to its right.
        BuildCake("CakeA", fireworks, 0, 0, 3);
        BuildCake("CakeB", fireworks, 1.5f, 0, 3);
        // The light box has side 0.5, mass 2, a wood mesh and an impact sound. The heavy box has
        // side 0.8, mass 50, a metal mesh and no sound.
        BuildProp("Box", fireworks, -2.5f, 0, 2.5f, 0.5f, 2f, "Wood", true);
        BuildProp("HeavyBox", fireworks, -3.5f, 0, 2f, 0.8f, 50f, "Metal", false);

        // The tank is parented under FireworksManager. The crate and light sensor are parented to
        // the scene.
        BuildPropaneTank(fireworks, 3, 0, 3);
        BuildCrate(scene, 5, 0, 3);
        BuildLightSensor(scene, -5, 0, 0);

        // Its OnInteract holds the scene's persistent call: the lever lights the afterburner.
        var interactable = Obj("Interactable", scene, -6, 0, 9);
        Box(interactable, 0.3f, 1f, 0.3f, 0.5f);
        Mesh(interactable, "Lever");
        // The lever is built before the afterburner, whose Ignite is added to OnInteract once that
        // afterburner exists.
        var lever = Add<Interactable>(interactable);
        lever.Name = "Lever";

        var afterburnerGo = Obj("Afterburner", scene, 3, 0, 12);
        Mesh(Obj("Nozzle", afterburnerGo, 0, 0.5f, 0), "Nozzle");
        Particles(Obj("AfterburnerFlame", afterburnerGo, 0, 0.5f, 0.3f), true, 1f, 0.3f);
        var afterburner = Add<Afterburner>(afterburnerGo);
        Set(afterburner, "AfterburnerSound", "afterburner_loop");
        lever.OnInteract.AddListener(afterburner.Ignite);

        // An old-style explosion, inactive until something activates it (its Start explodes), halfway
        // between the Box and the Crate so that it reaches both.
        var oldExplosion = Obj("OldExplosion", scene, 1.25f, 0.5f, 2.75f);
        // Deactivated before its components are added, so its Start does not run at scene start.
        // The position is the midpoint of the Box at (-2.5, 2.5) and the Crate at (5, 3) in x and
        // z: ((-2.5 + 5) / 2, (2.5 + 3) / 2) = (1.25, 2.75).
        oldExplosion.SetActive(false);
        Add<ExplosionPhysicsForceEffect>(oldExplosion);
        Set(Add<Explosion>(oldExplosion), "ExplosionSound", "explosion");

        BuildCar(scene, 7, 0, 10);

        var mill = Obj("Mill", scene, -8, 0, 14);
        // A 4-tall tower centred at 2 rests on the ground.
        Box(mill, 1.5f, 4f, 1.5f, 2f);
        Mesh(Obj("Tower", mill, 0, 2f, 0), "MillTower");
        // The blades sit at the top, y = 4, and 0.8 out in -z. That is beyond the tower's 0.75
        // half-width, so they are outside the box.
        var blades = Obj("Blades", mill, 0, 4f, -0.8f);
        Mesh(Obj("BladesModel", blades), "MillBlades");
        Mesh(Obj("BladeTip", blades, 0, 2f, 0), "MillBlades");
        // The blades turn about the -Z axis.
        Set(Add<MillRotationBehavior>(blades), "_rotateAxis", new Vector3(0, 0, -1));

        var sky = Obj("Sky", scene);
        var skybox = Add<SkyboxModule>(sky);
        // Each skybox colour is a night-to-day ramp.
        Set(skybox, "skyColor", Ramp(new Color(0.05f, 0.05f, 0.2f), new Color(0.4f, 0.6f, 1f)));
        Set(skybox, "horizonColor", Ramp(new Color(0.2f, 0.1f, 0.1f), new Color(1f, 0.8f, 0.6f)));
        RenderSettings.skybox = new Material("Skybox");
    }

    /// <summary>
    /// A two-key gradient: night at time 0, day at time 1, fully opaque at both ends. Halfway it
    /// gives the average, so the sky ramp at 0.5 is (0.225, 0.325, 0.6).
    /// </summary>
    static Gradient Ramp(Color night, Color day)
    {
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(night, 0f), new GradientColorKey(day, 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        return gradient;
    }

    // A cake: body, fuse (ignite position, connection point with its source indicator) and two effects.
    static GameObject BuildCake(string name, GameObject parent, float x, float y, float z)
    {
        var cake = Obj(name, parent, x, y, z);
        // A 0.3-tall body centred at 0.15, so the cake rests on its origin.
        Box(cake, 0.4f, 0.3f, 0.4f, 0.15f);
        Add<Rigidbody>(cake).mass = 1f;
        Mesh(Obj("Body", cake, 0, 0.15f, 0), "CakeBody");

        // The fuse is on top of the body (y = 0.3) and 0.15 toward the back, inside the 0.2
        // half-depth.
        var fuseGo = Obj("Fuse", cake, 0, 0.3f, -0.15f);
        var ignitePosition = Obj("IgnitePosition", fuseGo, 0, 0.05f, 0);
        var pointGo = Obj("ConnectionPoint", fuseGo);
        var indicator = Obj("ActiveSourceIndicator", pointGo, 0, 0.05f, 0);
        Mesh(indicator, "SourceIndicator");
        // The connection point is built before the fuse so the fuse can be given it.
        var point = Add<FuseConnectionPoint>(pointGo);
        Set(point, "_activeSourceIndicator", indicator);
        var fuse = Add<Fuse>(fuseGo);
        // The fuse uses an ignition threshold of 10 and a fuse time of 1.
        Set(fuse, "_ignitionThreshold", 10f);
        Set(fuse, "_fuseTime", 1f);
        Set(fuse, "_ignitePositionTransform", ignitePosition.transform);
        Set(fuse, "_connectionPoint", point);

        var fountain = Particles(Obj("Fountain", cake, 0, 0.3f, 0), false, 2f, 1f);
        var crackle = Particles(Obj("Crackle", cake, 0, 0.3f, 0), false, 1.5f, 0.5f);
        var behavior = Add<CakeBehavior>(cake);
        Set(behavior, "_metadata", _cakeItem);
        Set(behavior, "_fuse", fuse);
        // Both effects are passed in this order: fountain, then crackle.
        Set(behavior, "_effects", new[] { fountain, crackle });
        return cake;
    }

    /// <summary>
    /// Builds a cube of side size, with its box centre and body mesh raised size/2 so it rests on
    /// its origin. For example, size 0.5 gives a centre at 0.25. The impact sound component is
    /// added only when impactSound is true.
    /// </summary>
    static GameObject BuildProp(string name, GameObject parent, float x, float y, float z, float size, float mass, string material, bool impactSound)
    {
        var prop = Obj(name, parent, x, y, z);
        Box(prop, size, size, size, size / 2);
        Add<Rigidbody>(prop).mass = mass;
        Mesh(Obj("Body", prop, 0, size / 2, 0), material);
        if (impactSound) Set(Add<ImpactSoundEffect>(prop), "_impactSound", "impact_wood");
        return prop;
    }

    /// <summary>
    /// The fire's box is sized like a prop's. Its ambient sound is added disabled. The particle
    /// effect sits at the box's centre height and is handed to the returned FireBehavior.
    /// </summary>
    static FireBehavior BuildFire(string name, GameObject parent, float size, string sound)
    {
        var fire = Obj(name, parent);
        Box(fire, size, size, size, size / 2, true);
        var ambient = Add<AmbientSound>(fire);
        ambient.AmbientSoundGroup = sound;
        ambient.enabled = false;
        var effect = Particles(Obj("FireEffect", fire, 0, size / 2, 0), true, 1f, 0.5f);
        var behavior = Add<FireBehavior>(fire);
        Set(behavior, "_effect", effect);
        return behavior;
    }

    static void BuildPropaneTank(GameObject scene, float x, float y, float z)
    {
        var tank = Obj("PropaneTank", scene, x, y, z);
        Box(tank, 0.4f, 1f, 0.4f, 0.5f);
        // A kinematic body of mass 10.
        var body = Add<Rigidbody>(tank);
        body.mass = 10f;
        body.isKinematic = true;
        var model = Obj("Model", tank, 0, 0.5f, 0);
        Mesh(model, "PropaneTank");

        // The thruster sits 0.05 above the tank base, with acceleration 20 for 2 seconds.
        var thrusterGo = Obj("Thruster", tank, 0, 0.05f, 0);
        Particles(thrusterGo, true, 1f, 0.5f);
        var thruster = Add<Thruster>(thrusterGo);
        Set(thruster, "_thrustAcceleration", 20f);
        Set(thruster, "_thrustTime", 2f);
        Set(thruster, "_thrustSound", "thruster_loop");

        // The explosion is at mid-height (0.5) of the 1-tall tank and gets its own particle effect
        // and force component.
        var explosionGo = Obj("Explosion", tank, 0, 0.5f, 0);
        var effect = Particles(Obj("ExplosionEffect", explosionGo), false, 1f, 1f);
        Add<ExplosionPhysicsForceEffect>(explosionGo);
        var explosion = Add<ExplosionBehavior>(explosionGo);
        Set(explosion, "_effect", effect);
        Set(explosion, "_explosionSound", "explosion");

        // The ignition point is near the top (0.9) at -0.2 in z, the back face of the 0.4-wide
        // tank.
        var ignition = Obj("IgnitionPosition", tank, 0, 0.9f, -0.2f);
        var behavior = Add<PropaneTankBehavior>(tank);
        Set(behavior, "_igitionPosition", ignition.transform);
        Set(behavior, "_model", model);
        Set(behavior, "_thruster", thruster);
        Set(behavior, "_explosion", explosion);
        // The tank gets its ignition position, model, thruster, explosion and an ignition
        // threshold of 50.
        Set(behavior, "_ignitionThreshold", 50f);
    }

    static void BuildCrate(GameObject scene, float x, float y, float z)
    {
        var crate = Obj("Crate", scene, x, y, z);
        Box(crate, 1f, 1f, 1f, 0.5f);
        Add<Rigidbody>(crate).mass = 20f;
        Mesh(Obj("Model", crate, 0, 0.5f, 0), "Crate");
        var positionsGo = Obj("FirePositions", crate);
        var positions = new Transform[4];
        for (var i = 0; i < positions.Length; i++)
            positions[i] = Obj("FirePosition" + (i + 1), positionsGo, i % 2 == 0 ? -0.25f : 0.25f, 0.8f, i < 2 ? -0.25f : 0.25f).transform;

        var destructible = Add<Destructible>(crate);
        // Total and current hit points both start at 1000, so the crate begins undamaged.
        destructible.totalHitPoints = destructible.currentHitPoints = 1000f;
        Set(Add<DestroyItDestructibleWrapper>(crate), "_ignoreDamageUnder", 1f);
        var flammable = Add<FlammableBehavior>(crate);
        // The flammable threshold and the per-second cooldown are both 500.
        Set(flammable, "_flammableThreshold", 500f);
        Set(flammable, "_flammableCooldownPerSecond", 500f);
        Set(flammable, "_potentialFirePositions", positions);
        Set(flammable, "_firePrefab", _firePrefab);
        Set(flammable, "_largeFirePrefab", _largeFirePrefab);
    }

    static void BuildLightSensor(GameObject scene, float x, float y, float z)
    {
        var sensor = Obj("LightSensor", scene, x, y, z);
        // Lifted a little off the ground so only what walks in enters it.
        Box(sensor, 2f, 2f, 2f, 1.05f, true);
        // Two lights, 2.5 above the sensor origin, one at z = -0.5 and one at z = 0.5.
        var lights = new GameObject[2];
        for (var i = 0; i < lights.Length; i++)
        {
            lights[i] = Obj("SensorLight" + (i + 1), sensor, 0, 2.5f, i == 0 ? -0.5f : 0.5f);
            Add<Light>(lights[i]);
        }
        var behavior = Add<LightSensorBehavior>(sensor);
        // 15000 milliseconds, which is 15 seconds.
        Set(behavior, "_timeOutInMilliseconds", 15000f);
        Set(behavior, "_turnOnSound", "light_on");
        Set(behavior, "_turnOffSound", "light_off");
        Set(behavior, "_lights", lights);
    }

    static void BuildCar(GameObject scene, float x, float y, float z)
    {
        var car = Obj("Car", scene, x, y, z);
        // With height 1.2 centred at 0.8, the body's bottom is at 0.2 above the car origin.
        Box(car, 1.8f, 1.2f, 4f, 0.8f);
        Add<Rigidbody>(car).mass = 1000f;
        Mesh(Obj("Body", car, 0, 0.8f, 0), "CarBody");
        // The centre-of-mass marker sits at 0.4, lower than the box centre.
        var centerOfMass = Obj("CenterOfMass", car, 0, 0.4f, 0);
        var colliders = Obj("WheelColliders", car);
        var wheels = Obj("Wheels", car);
        var behavior = Add<CarBehavior>(car);
        Set(behavior, "_centerOfMass", centerOfMass.transform);
        // Each tuple is a wheel suffix with its x and z: track ±0.8, axles at ±1.3. The field
        // names are built from the suffix, for example "_wheelColliderFrontLeft", so the suffixes
        // must match CarBehavior's fields.
        foreach (var (suffix, wx, wz) in new[] { ("FrontLeft", -0.8f, 1.3f), ("FrontRight", 0.8f, 1.3f), ("RearLeft", -0.8f, -1.3f), ("RearRight", 0.8f, -1.3f) })
        {
            // The wheel meshes sit a little below the colliders' rest pose until the first frame.
            var wheelCollider = Add<WheelCollider>(Obj("WheelCollider" + suffix, colliders, wx, 0.35f, wz));
            var wheel = Obj("Wheel" + suffix, wheels, wx, 0.3f, wz);
            Mesh(wheel, "Wheel");
            Set(behavior, "_wheelCollider" + suffix, wheelCollider);
            Set(behavior, "_wheelTransform" + suffix, wheel.transform);
        }
    }
}

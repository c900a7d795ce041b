/*
 * Registers a HUD button that places and removes the player's turret. Start creates one instance
 * of the mount prefab for the player's turret type. A CannonHat is left active, and any other
 * mount is hidden and driven by the button. UseButton picks the gun up when allowed and otherwise
 * deploys it at the window nearest the player.
 */
using UnityEngine;

public class MachineGunDeployer : MonoBehaviour, IHUDRegistrant
{
    public Mount prefab;
    public AudioClip pickupSound;
    public AudioClip placeSound;

    private bool usesButton;

    private string buttonName = "MachineGun";

    private bool isDown;

    private Mount gun;

    public void Start()
    {
        Static.HUDManager.RegisterButton(this, buttonName, true);
        gameObject.active = true;
        CreateMachineGun();
    }

    private void CreateMachineGun()
    {
        prefab = Static.TypesToPrefabs.RetrieveMount(Static.Inventory.playerData.turretType.mountType).GetComponent<Mount>();
        gun = Instantiate(prefab, Vector3.zero, Quaternion.identity) as Mount;
        gun.type = Static.Inventory.playerData.turretType;
        if (!gun.GetComponent<CannonHat>())
        {
            // ButtonUsable needs this flag, so a CannonHat never gets a usable button; it deploys
            // itself in its own Start.
            usesButton = true;
            gun.gameObject.SetActiveRecursively(false);
        }
    }

    public void setFlag()
    {}

    public int getGA()
    {
        return 0;
    }

    public bool ButtonUsable()
    {
        if (Static.Player == null)
        {
            Debug.LogWarning(this + ": Static.Player is null");
            return false;
        }

        Health health = Static.Player.GetComponent<Health>();


        return health && !health.Dead && Static.Player.AtWindow && usesButton && Static.GameProgress.WeaponsUnlocked && (gun.CanDeploy(Static.LevelData.NearestWindow(Static.Player.transform.position).transform) || gun.CanPickup());
    }

    public void UseButton(InputEvent e)
    {
        if (gun.CanPickup())
        {
            Pickup(e);
        }
        else
        {
            Deploy(e);
        }
    }

    private void Deploy (InputEvent e)
    {
        // Sets the button's frame to 1 here and back to 0 on pickup.
        Static.InGameGUIs["HUD"].SetFrameTime(buttonName, 1);
        if (Static.Player)
        {
            // Turns the player's animated model to face the window's outside target before
            // placing.
            transform.root.GetComponent<MoveAnimation>().animation.transform.rotation = Quaternion.LookRotation(Static.LevelData.NearestWindow(transform).OutsideTarget - transform.position);
            Static.SoundMaster.PlaySFX(placeSound);
            gun.Deploy(Static.LevelData.NearestWindow(Static.Player.transform.position));
        }
        else
        {
            Debug.LogWarning(this + ": Static.Player is null");

        }
    }

    private void Pickup(InputEvent e)
    {
        Static.InGameGUIs["HUD"].SetFrameTime(buttonName, 0);
        Static.SoundMaster.PlaySFX(pickupSound);
        gun.Pickup();
    }

    void Update()
    {
        if (gun && !gun.GetComponent<CannonHat>())
        {
            // Clearing wasRepaired once the player leaves the radius lets Mount.CanPickup pass
            // again, since it refuses pickup while that flag is set.
            if (!gun.IsInRadius())
            {
                gun.SetWasRepaired(false);
            }
        }
    }
}

using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InventoryTests
{
    [Fact]
    public void StartUnlocksAndEquipsDefaultAndLockedFormsAreRefused()
    {
        Engine.Reset();
        Engine.AddScene("Inventory", () => new GameObject("Player").AddComponent<Player_Inventory>());
        Engine.LoadScene("Inventory");
        Engine.Frame();
        Player_Inventory inventory = Player_Inventory.Instance;

        Assert.Equal("Default", inventory.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Fury));
        inventory.EquipAnimalForm(Player_Inventory.AttackStyleType.Light, "Sucuri");
        Assert.Equal("Default", inventory.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Light));
        inventory.UnlockAnimal("Sucuri");
        inventory.EquipAnimalForm(Player_Inventory.AttackStyleType.Light, "Sucuri");
        Assert.Equal("Sucuri", inventory.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Light));
    }
}

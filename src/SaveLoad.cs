using System.IO;
using UnityEngine;

public class SaveLoad : MonoBehaviour
{
    /// <summary>
    /// Writes the money, the wave, and the troop, turret and wall stock to the data folder.
    /// </summary>
    public void Save(string fileName)
    {
        Builder builder = FindObjectOfType<Builder>();
        using (BinaryWriter writer = new BinaryWriter(File.Open(Application.persistentDataPath + fileName, FileMode.Create)))
        {
            writer.Write(Money.money);
            writer.Write(builder.spawn.currentWave);
            foreach (int[] amounts in new int[][] { builder.troopAmounts, builder.turretAmounts, builder.wallAmounts })
            {
                writer.Write(amounts.Length);
                foreach (int amount in amounts)
                {
                    writer.Write(amount);
                }
            }
        }
    }
}

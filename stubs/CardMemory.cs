// Part of the stand-ins in stubs/: the memory of receiving cards, kept in this process in place of real cards.
// Each card holds its bytes per address; a write to card null reaches every card.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    internal class CardMemory
    {
        private readonly Dictionary<(string Card, uint TagAddr), byte[]> cells = new Dictionary<(string Card, uint TagAddr), byte[]>();

        public void Write(string card, uint tagAddr, int offset, byte[] data)
        {
            lock (cells)
            {
                List<(string Card, uint TagAddr)> keys = card != null
                    ? new List<(string Card, uint TagAddr)>() { (card, tagAddr) }
                    : cells.Keys.Where(k => k.Card != null && k.TagAddr == tagAddr).Append((null, tagAddr)).ToList();
                foreach (var key in keys)
                {
                    byte[] stored = Stored(key.Card, tagAddr);
                    byte[] cell = new byte[Math.Max(stored.Length, offset + data.Length)];
                    stored.CopyTo(cell, 0);
                    data.CopyTo(cell, offset);
                    cells[key] = cell;
                }
            }
        }

        /// <summary>
        /// The stored bytes of the asked length, zeros where nothing was written.
        /// </summary>
        public byte[] Read(string card, uint tagAddr, int offset, int length)
        {
            byte[] result = new byte[length];
            lock (cells)
            {
                byte[] stored = Stored(card, tagAddr);
                if (offset < stored.Length)
                {
                    Array.Copy(stored, offset, result, 0, Math.Min(length, stored.Length - offset));
                }
            }
            return result;
        }

        private byte[] Stored(string card, uint tagAddr)
        {
            return cells.TryGetValue((card, tagAddr), out byte[] cell) || cells.TryGetValue((null, tagAddr), out cell) ? cell : new byte[0];
        }
    }
}

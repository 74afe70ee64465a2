/*
 * Exercises MinHeap as a priority queue ordered by salts. Entries are added, lowered with
 * canviarValor and drained smallest first, and consultarValor is checked against each entry as it
 * comes out. A second test checks the exceptions on an empty heap and on adding beyond the heap's
 * room.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace PatrullaAguila.Tests
{
    public class MinHeapTests
    {
        static Posicio Cell(int x)
        {
            // y and z are fixed, so cells differ only in x, and x doubles as the label of each
            // entry.
            return new Posicio { x = x, y = 1, z = 2 };
        }

        [Fact]
        public void EntriesComeOutInOrderOfDistanceAfterAddsAndChanges()
        {
            MinHeap heap = new MinHeap(7, 7, 20);
            int[] salts = { 9, 4, 7, 1, 8, 3, 6 };
            for (int x = 0; x < 7; x++) heap.afegir(new NodeHeap { pos = Cell(x), salts = salts[x] });

            // Lowered, as the search lowers a distance.
            heap.canviarValor(Cell(4), 0);
            // The values are now x0 9, x1 4, x2 2, x3 1, x4 0, x5 3, x6 6, so the expected order
            // is 4, 3, 2, 5, 1, 6, 0.
            heap.canviarValor(Cell(2), 2);

            List<int> order = new List<int>();
            while (!heap.heapBuit()) {
                NodeHeap node = heap.obtenirMesPetit();
                // The value stored for a cell must match the entry that comes out for it.
                Assert.Equal(node.salts, heap.consultarValor(node.pos));
                order.Add(node.pos.x);
                heap.esborrar();
            }
            Assert.Equal(new[] { 4, 3, 2, 5, 1, 6, 0 }, order);

            // As at the end of a search: one entry left, lowered below what earlier entries held.
            heap.afegir(new NodeHeap { pos = Cell(0), salts = 21 });
            // 8 is below the 9 that x0 held before, so the lowered entry must still be the one
            // found.
            heap.canviarValor(Cell(0), 8);
            Assert.Equal(Cell(0), heap.obtenirMesPetit().pos);
            heap.esborrar();
            Assert.True(heap.heapBuit());
        }

        [Fact]
        public void AnEmptyHeapThrowsOnObtenirMesPetitAndEsborrarAndAFullOneOnAfegir()
        {
            MinHeap heap = new MinHeap(7, 7, 20);
            // Assert.Throws passes only for the exact type Exception, not for a subclass of it.
            Assert.Throws<Exception>(() => heap.obtenirMesPetit());
            Assert.Throws<Exception>(() => heap.esborrar());

            // Room for one entry a cell: here two.
            heap = new MinHeap(2, 1, 1);
            heap.afegir(new NodeHeap { pos = new Posicio { x = 0 }, salts = 5 });
            heap.afegir(new NodeHeap { pos = new Posicio { x = 1 }, salts = 3 });
            // A third entry in a heap with two cells throws, and the failed add leaves the heap
            // unchanged, so x1 with value 3 is still the smallest.
            Assert.Throws<Exception>(() => heap.afegir(new NodeHeap { salts = 1 }));
            Assert.Equal(1, heap.obtenirMesPetit().pos.x);
        }
    }
}

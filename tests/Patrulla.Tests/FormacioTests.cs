/*
 * Checks that Formacio loads formations from a file. The file kept in src must give each
 * TipusFormacio from Cunya through Poker as seven distinct cells inside the 7 by 7 grid, and a
 * path that does not exist must make the loader return false.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PatrullaAguila.Tests
{
    public class FormacioTests
    {
        [Fact]
        public void TheShippedFileHoldsSixFormationsOfSevenDistinctCellsOnTheGrid()
        {
            Formacio formacions = new Formacio();
            // The relative path climbs five folders from the test output folder up to the
            // repository, then goes down into src.
            Assert.True(formacions.inicialitzarFormacions(Path.Combine(AppContext.BaseDirectory, "../../../../../src/formacions.txt")));

            for (TipusFormacio formacio = TipusFormacio.Cunya; formacio <= TipusFormacio.Poker; formacio++) {
                TipusCoordenada[] cells = formacions.obtenir_posicions_formacio(formacio);
                Assert.Equal(7, cells.Distinct().Count());
                Assert.All(cells, cell => Assert.True(cell.x >= 0 && cell.x < 7 && cell.y >= 0 && cell.y < 7, $"{formacio}: {cell.x} {cell.y}"));
            }
        }

        [Fact]
        public void AMissingFileGivesFalse()
        {
            Assert.False(new Formacio().inicialitzarFormacions("no-such-formacions.txt"));
        }
    }
}

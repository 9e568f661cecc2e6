/*
 * Checks level data from the file for "1" both raw and converted into Level, and checks that a
 * missing name or a non-JSON string gives null. It also checks that the level directory listing is
 * in number order, and that PieceGenerator picks among IGenerateCondition objects. For that last
 * part FakeCondition counts how often it is asked for a piece and always answers null, so the
 * generator moves on to the next condition down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ClientCore;
using MatchGame.MapEditor;
using Xunit;

namespace Game.Tests
{
    // Level files (Resources/Levels/<name>.txt), their conversion into Level, and the piece generator.
    public class LevelDataTests
    {
        [Fact]
        public void Level1FileGivesItsBoardStepsAndGoal()
        {
            EditorModelLevel config = EditorFileManager.getLevelByName("1");

            Assert.NotNull(config);
            Assert.Equal(12, config.column);
            Assert.Equal(9, config.row);
            // The file's grid holds one entry a cell, 12 × 9 = 108.
            Assert.Equal(12 * 9, config.grid.Length);
            Assert.Equal(25, config.step);
            Assert.Single(config.target_common);
            Assert.Equal(1, config.target_common[0].piece);
            Assert.Equal(20, config.target_common[0].count);
        }

        [Fact]
        public void Level1ConvertsToASevenBySevenCommonLevel()
        {
            Level level = new Level(1);

            // The converted level spans 7 × 7 = 49 cells, smaller than the file's 12 × 9 grid.
            Assert.Equal(7, level.gridRang.maxColSpan);
            Assert.Equal(7, level.gridRang.maxRowSpan);
            Assert.Equal(49, level.getGridCount());
            Assert.Equal(25, level.getStep());
            Assert.Equal(TARGET_TYPE.COMMON, level.m_TargetType);
            EditorModelPieceItem[] targets = level.getTargetCopy();
            Assert.Single(targets);
            Assert.Equal(1, targets[0].piece);
            Assert.Equal(20, targets[0].count);
            // Level 1 converts with seven port types.
            Assert.Equal(7, level.getPortType().Count);
        }

        [Fact]
        public void ALevelWithoutAFileIsNull()
        {
            Assert.Null(EditorFileManager.getLevelByName("no_such_level"));
            // Text that is not JSON also gives null rather than a level.
            Assert.Null(EditorFileManager.getLevelByStr("not json"));
        }

        [Fact]
        public void LevelFilesAreListedInNumberOrder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "levels_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Files are written out of order, with one non-.txt file that the filter leaves
                // out.
                foreach (string name in new[] { "10.txt", "2.txt", "1.txt", "notes.json" })
                {
                    File.WriteAllText(Path.Combine(dir, name), "{}");
                }
                ArrayList list = EditorFileUtils.getDirecotryInfo(dir, ".txt");
                // Names come without the extension and in number order: as strings "10" would sort
                // before "2".
                Assert.Equal(new object[] { "1", "2", "10" }, list.ToArray());
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary folder is always removed.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TheGeneratorAsksTheHighestPriorityConditionThatIsMet()
        {
            FakeCondition unmet = new FakeCondition { priority = 200, met = false };
            FakeCondition low = new FakeCondition { priority = 100, met = true };
            FakeCondition high = new FakeCondition { priority = 150, met = true };
            // The list is given unsorted (100, 200, 150), so any priority order comes from the
            // generator.
            PieceGenerator generator = new PieceGenerator(new List<IGenerateCondition> { low, unmet, high });
            Assert.True(generator.Setup());

            generator.GenerateElementPrototype(null);

            // The 200 condition is the highest but not met, so it is never asked for a piece.
            Assert.Equal(0, unmet.asked);
            // The high condition gives no piece, so the next one down is asked too.
            Assert.Equal(1, high.asked);
            Assert.Equal(1, low.asked);
        }

        [Fact]
        public void ConditionsThatFailSetupAreLeftOut()
        {
            FakeCondition broken = new FakeCondition { priority = 150, met = true, setupOk = false };
            PieceGenerator generator = new PieceGenerator(new List<IGenerateCondition> { broken });

            // Setup is false when its only condition fails its own setup, and that condition is
            // never asked.
            Assert.False(generator.Setup());
            generator.GenerateElementPrototype(null);
            Assert.Equal(0, broken.asked);
        }

        /// <summary>
        /// met answers IsConditionMet, setupOk answers Setup, and asked counts calls to
        /// GenerateElementPrototype.
        /// </summary>
        private class FakeCondition : IGenerateCondition
        {
            public bool met;
            public bool setupOk = true;
            public int asked;

            public int priority { get; set; }

            public bool Setup()
            {
                return setupOk;
            }

            public bool IsConditionMet()
            {
                return met;
            }

            public BasePiece GenerateElementPrototype(Grid grid)
            {
                asked++;
                // Always null, so in the first test the generator passes on from high to low.
                return null;
            }

            public void OnDestroy()
            {
            }
        }
    }
}

/*
 * Checks the layer formulas of Algorithm_SL_264_2001 against values worked by hand. These are
 * Poisson's ratio from transverse and longitudinal speeds, two forms of the dynamic elastic
 * modulus, and the integrity index. It also checks that AlgorithmFactory returns this class for
 * every listed standard name, including the empty one.
 */
using TELLEVIK.Algorithms;
using Xunit;

namespace TELLEVIK.Tests
{
    public class LayerParameterTests
    {
        private readonly Algorithm _algorithm = new Algorithm_SL_264_2001();

        [Fact]
        public void PoissonRatioFromLongitudinalAndTransverseSpeeds()
        {
            // (3800²/2 − 2200²)/(3800² − 2200²) = 2380000/9600000.
            Assert.Equal(0.247917, _algorithm.CalculateRate(2200, 3800), 5);
            // Both cases must give 0: by the formula, a zero transverse speed would give 0.5, and
            // equal speeds would make the denominator zero.
            Assert.Equal(0, _algorithm.CalculateRate(0, 3800));
            Assert.Equal(0, _algorithm.CalculateRate(3800, 3800));
        }

        [Fact]
        public void DynamicElasticModulus()
        {
            // u = 0.247917: (1+u)(1−2u)·2400·3800²/(1−u)/1e9 = 28.99 GPa.
            Assert.Equal(28.99, _algorithm.CalculateMoveFilm(true, 0, 2400, 3800, 2200), 2);
            // With u given: u = 0.25 gives 1.25·0.5·2400·3800²/0.75/1e9 = 28.88 GPa.
            Assert.Equal(28.88, _algorithm.CalculateMoveFilm(false, 0.25f, 2400, 3800, 2200), 2);
            // A Poisson's ratio of 1 makes 1 − u zero, and the expected result is then 0 rather
            // than a division by zero.
            Assert.Equal(0, _algorithm.CalculateMoveFilm(false, 1, 2400, 3800, 2200));
        }

        [Fact]
        public void DynamicElasticModulusNew()
        {
            // (1 − 0.247917²)·2400·3800²/1e9 = 32.526 GPa.
            Assert.Equal(32.526, _algorithm.CalculateMoveFilmNew(2400, 3800, 2200), 3);
        }

        [Fact]
        public void IntegrityIndexIsTheSquaredSpeedRatio()
        {
            // (3800/4200)² = 0.818594.
            Assert.Equal(0.818594, _algorithm.CalculateIndex(4200, 3800), 5);
            // The first argument is the reference speed and the denominator; when it is zero the
            // result is 0.
            Assert.Equal(0, _algorithm.CalculateIndex(0, 3800));
        }

        [Fact]
        public void EveryStandardHasAnAlgorithm()
        {
            foreach (string name in new[] { "SL_264_2020", "SL_264_2001", "GB/T 50266-2013", "" })
            {
                Assert.IsType<Algorithm_SL_264_2001>(AlgorithmFactory.CreateAlgorithm(name));
            }
        }
    }
}

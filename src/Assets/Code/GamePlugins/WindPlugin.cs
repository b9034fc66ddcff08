using UnityEngine;

namespace Assets.Code.GamePlugins {
    /// <summary>
    /// Gusts of wind that push the car every periodS seconds of its round; the push is not an
    /// impact, so it doesn't shake the camera.
    /// </summary>
    public class WindPlugin : BaseGamePlugin {
        [SerializeField] private Vector2 gust = new Vector2(3, 2);
        [SerializeField] private float periodS = 2;
        private PlayScreen screen;
        private BaseCar car;
        private float nextGust;

        public override void init(WorldBinding world, PlayScreen screen) {
            this.screen = screen;
            car = screen.car;
            nextGust = Time.time + periodS;
        }

        void FixedUpdate() {
            if (car == null || car != screen.car || !screen.gameObject.activeSelf || Time.time < nextGust) return;
            nextGust = Time.time + periodS;
            screen.gotForce();
            car.body.velocity += gust;
        }
    }
}

using System;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code {
    [Serializable]
    public class CarSprites {
        public Sprite body, wheel;
    }

    /// <summary>
    /// The player's car: driven through its body by updatePhysics, and telling when its Trigger2D
    /// meets the finish or a coin.
    /// </summary>
    public class BaseCar : MonoBehaviour {
        public Rigidbody2D body;
        [SerializeField] private SpriteRenderer bodyRenderer, wheelRenderer;
        [SerializeField] private float forwardForce = 20, backForce = 10, tiltTorque = 200;

        public readonly Subject<Unit> finishTrigger = new Subject<Unit>();
        public readonly Subject<Collider2D> coinTrigger = new Subject<Collider2D>();
        private bool controlled;

        void Awake() {
            GetComponent<Trigger2D>().triggerEnter.subscribe(c => {
                if (c.CompareTag(Tag.FINISH)) finishTrigger.push(Unit._);
                else if (c.CompareTag(Tag.COIN)) coinTrigger.push(c);
            });
        }

        /// <summary>A car that is not controlled ignores updatePhysics.</summary>
        public void init(bool controlled) { this.controlled = controlled; }

        public void addSprites(CarSprites sprites) {
            bodyRenderer.sprite = sprites.body;
            wheelRenderer.sprite = sprites.wheel;
        }

        public void updatePhysics(bool goForward, bool goBack, float tilt) {
            if (!controlled) return;
            if (goForward) body.AddForce(Vector2.right * forwardForce);
            if (goBack) body.AddForce(Vector2.right * -backForce);
            body.AddTorque(tilt * tiltTorque);
        }

        /// <summary>Upside down: turned more than 135 degrees either way.</summary>
        public bool lost {
            get {
                var angle = (body.rotation % 360 + 360) % 360;
                return angle > 135 && angle < 225;
            }
        }
    }
}

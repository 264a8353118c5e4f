/*
 * Perception and steering for an AI-controlled critter. Static event handlers record noise, shot
 * threats and hero hits into FSM.data, and Update refreshes control, stun and health flags each
 * frame. States call UpdatePerception to turn those records into sight, alert, threat and attack
 * flags, then drive the inherited input state directly or through Halt and MantainAltitude.
 */
using DG.Tweening;
using UnityEngine;
namespace quicken
{
    public class MonsterInputProvider : AMonsterInputProvider
    {
        public MonsterFSM FSM;
        public Critter hero => ServiceLocator.Get<CritterManager>().hero;
        Vector3 pSelf => self.fps.centerOfMass;
        public MonsterConfig config => self.config.monster;
        void OnDrawGizmos()
        {
            if (!this.IsGizmoCamera()) return;
            if (!self || self.isHero) return; // no gizmos
            Gizmos.color = Color.cyan;
            Gizmos.DrawCube(FSM.data.destination, Vector3.one * 0.5f);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(FSM.data.threatPosition, 0.25f);
        }
        void OnDrawGizmosSelected()
        {
            if (!this.IsGizmoCamera()) return;
            if (!self || self.isHero) return; // no gizmos
            Gizmos.color = Color.yellow;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireSphere(Vector3.zero, config.coneOfVisionRange);
        }
        void Awake()
        {
            self = GetComponent<Critter>();
            FSM = GetComponent<MonsterFSM>();
        }
        void OnEnable()
        {
            // These are static events, so each monster hears every weapon, horn, health change and
            // sprint and filters them itself.
            WeaponFire.onFire += OnWeaponFire;
            WeaponFire.onHitscanUpdate += OnHitscan;
            Horn.onHornActive += OnHornActive;
            Mortal.onChange += OnHealthChanged;
            FPSController.onSprintEnter += OnSprint;
        }
        void OnDisable()
        {
            WeaponFire.onFire -= OnWeaponFire;
            WeaponFire.onHitscanUpdate -= OnHitscan;
            Horn.onHornActive -= OnHornActive;
            Mortal.onChange -= OnHealthChanged;
            FPSController.onSprintEnter -= OnSprint;
        }
        void Start()
        {
            // float.MinValue makes every memory start expired, since Time.time minus it exceeds
            // any retain setting.
            FSM.data.lastNoiseTime = float.MinValue;
            FSM.data.lastSightedTime = float.MinValue;
            FSM.data.lastHitTime = float.MinValue;
        }
        void Update()
        {
            FSM.data.isMain = hero == self;
            FSM.data.isStunned = self.mort.isStunned;
            FSM.data.lowHealth = self.mort.healthPercent < .25f;
        }
        void OnHornActive(Horn horn)
        {
            RegisterNoise(horn.noisePosition);
        }
        void OnWeaponFire(WeaponFire weaponFire)
        {
            // Any weapon's fire counts as noise at its ray origin, monsters' shots included.
            RegisterNoise(weaponFire.raw_ray.origin);
        }
        void OnSprint(FPSController obj)
        {
            if (obj.owner.isHero)
                RegisterNoise(obj.centerOfMass);
        }
        void RegisterNoise(Vector3 signal)
        {
            // With auditoryRange 30, a shot 35 units away is ignored and the old memory kept.
            if (Vector3.Distance(signal, self.fps.centerOfMass) > config.auditoryRange) return;
            FSM.data.lastNoisePosition = signal;
            FSM.data.lastNoiseTime = Time.time;
        }
        void OnHitscan(WeaponFire weaponFire)
        {
            if (hero == weaponFire.controller.owner)
            {
                // The plane passes through this monster facing along the hero-to-monster line, so
                // the shot's crossing point marks where it passed the monster; if the ray is
                // parallel or the crossing lies behind its origin, the hit point is used.
                var pRef = hero ? (pSelf - hero.fps.centerOfMass).normalized : -transform.forward;
                var plane = new Plane(pRef, pSelf);
                var ray = weaponFire.raw_ray;
                float tReferenceIntersect;
                var pThreat = plane.Raycast(ray, out tReferenceIntersect)
                        ? ray.origin + ray.direction.normalized * tReferenceIntersect
                        : weaponFire.raw_hitinfo.point
                        ;
                FSM.data.threatPosition = pThreat;
            }
        }
        void OnHealthChanged(MortalEvent mortalEvent)
        {
            // Only hero-caused damage whose context owner is this critter counts, and the hero's
            // current position is stored.
            if (mortalEvent.causedByHero && mortalEvent.context.owner == self)
            {
                FSM.data.lastHitTime = Time.time;
                FSM.data.lastHitPosition = ServiceLocator.Get<CritterManager>().hero.transform.position;
            }
        }
        public void UpdatePerception()
        {
            // Order matters: Alert and Agression read heroInSight and lastSightedPosition as Sight
            // sets them in this call.
            Sight();
            Alert();
            Threat();
            Agression();
        }
        void Threat()
        {
            // threatPosition persists, so threatened tracks distance to the last shot. Example:
            // radius 3 and distance 1.5 give threatened true, proximity 0.5, and an avoidance
            // point 3 units away opposite pToThreat.XZ().
            var pToThreat = FSM.data.threatPosition - pSelf;
            var dist = pToThreat.magnitude;
            var horizDirOpposite = -pToThreat.XZ().normalized;
            FSM.data.threatened = dist < config.hitscanAvoidRadius;
            FSM.data.threatProximity = Mathf.InverseLerp(config.hitscanAvoidRadius, 0, dist);
            FSM.data.threatAvoidancePosition = pSelf + horizDirOpposite * config.hitscanAvoidRadius;
        }
        void Alert()
        {
            // Priority is sight or visual memory, then noise, then hits. With default retains,
            // sighted 4 s ago and heard 2 s ago, alertPosition becomes the noise position.
            if (FSM.data.heroInSight || Time.time - FSM.data.lastSightedTime < config.retainVisualMemoryFor)
            {
                FSM.data.alerted = true;
                FSM.data.alertPosition = FSM.data.lastSightedPosition;
            }
            else if (Time.time - FSM.data.lastNoiseTime < config.retainAuditoryMemoryFor)
            {
                FSM.data.alerted = true;
                FSM.data.alertPosition = FSM.data.lastNoisePosition;
            }
            else if (Time.time - FSM.data.lastHitTime < config.retainHitMemoryFor)
            {
                FSM.data.alerted = true;
                FSM.data.alertPosition = FSM.data.lastHitPosition;
            }
            else FSM.data.alerted = false;
        }
        bool Sight()
        {
            FSM.data.heroInSight = false;
            if (!hero) return false;
            var targetPos = hero.fps.centerOfMass;
            var dir = targetPos - pSelf;
            var dist = dir.magnitude;
            var hDir = dir.normalized;
            if (dist > config.hyperVisionRange)
            {
                if (dist > config.coneOfVisionRange) return false;
                var hAngle = Vector3.Angle(transform.forward, hDir);
                if (hAngle > config.coneOfVisionAngle / 2) return false;
                if (config.requireLOS)
                {
                    var ray = new Ray(self.fps.centerOfMass, hDir);
                    var hit = new RaycastHit();
                    var didHit = Physics.Raycast(ray, out hit, config.coneOfVisionRange, CollisionMask.MonsterVision, QueryTriggerInteraction.Ignore);
                    // The first MonsterVision hit within coneOfVisionRange must be the hero's own
                    // GameObject; anything else, or no hit, counts as blocked.
                    if (!didHit || hit.transform.gameObject != hero.gameObject) return false;
                }
            }
            FSM.data.heroInSight = true;
            // overestimated expected position (assumes hero will not change direction):
            FSM.data.lastSightedPosition = targetPos + hero.fps.velocity * dist / config.attackTravelSpeed;
            FSM.data.lastSightedTime = Time.time;
            return true;
        }
        bool Agression()
        {
            FSM.data.canAttack = false;
            if (!self.wpn.firing.canFire) return false;
            if (!FSM.data.heroInSight) return false;
            // The predicted point is used: with defaults, a hero 3 units away retreating at 1
            // unit/s is placed at 9, beyond attackRange 5.
            var pPlayer = FSM.data.lastSightedPosition;
            var pToPlayer = pPlayer - pSelf;
            var dToPlayer = pToPlayer.magnitude;
            var hdToPlayer = pToPlayer.normalized;
            if (dToPlayer > config.attackRange) return false;
            // A 1.5-radius sphere swept 2 units toward the player; any MonsterFireBlocker there
            // cancels the attack.
            if (Physics.SphereCast(new Ray(pSelf, hdToPlayer), 1.5f, 2, CollisionMask.MonsterFireBlocker)) return false;
            FSM.data.canAttack = true;
            return true;
        }
        public void Halt()
        {
            state = new FPSInputState();
            state.lookDirection = transform.forward;
            FSM.data.destination = self.fps.centerOfMass;
        }
        public void MantainAltitude(float altitude)
        {
            // Perception runs here as well; State_Attack also calls UpdatePerception first, so it
            // perceives twice per frame.
            UpdatePerception();
            var pDesiredRaw = FPSUtils.ProjectToGround(self.fps.position);
            pDesiredRaw.y += altitude + self.fps.centerOfMassLocal.y;
            var velocity = pDesiredRaw - self.fps.centerOfMass;
            var velocityLocal = transform.InverseTransformDirection(velocity.normalized);
            // Target height is altitude above the ground point plus centerOfMassLocal.y. Move
            // length is capped at 1 and shrinks near the target, so 0.4 below gives 0.4; only move
            // is written.
            state.move = Vector3.ClampMagnitude(velocityLocal, Mathf.Min(velocity.magnitude, 1));
            FSM.data.destination = pDesiredRaw;
        }
    }
}

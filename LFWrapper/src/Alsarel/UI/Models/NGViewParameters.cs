/*
 * Presents a native view-settings object to managed code as typed properties, implementing
 * IViewParameters and IDisposable over it. Apart from two standalone availability flags, each
 * setting is a group of five members: a read/write value plus read-only Min, Max, Default and
 * Available. Within a group, every member except Available shares one numeric or boolean type.
 * Every accessor casts the single pointer m to BelsaTia.ViewParameters* and calls the matching
 * static NGViewParametersPrivate function, with no caching, validation or locking on the managed
 * side. Disposal runs through Dispose(bool), which reaches ReleaseNative either through Cleanup or
 * directly.
 */
namespace Alsarel.UI.Models
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.ExceptionServices;

    public partial class NGViewParameters : IViewParameters, IDisposable
    {
        /// <summary>
        /// Pointer to the native settings object that this wrapper owns. Every accessor below
        /// reinterprets it as BelsaTia.ViewParameters* and passes it to the matching static
        /// NGViewParametersPrivate function with no null or liveness check. It must therefore point
        /// at a live native object whenever any property is read or written.
        /// </summary>
        private unsafe NGViewParametersPrivate* m;
        /// <summary>
        /// Teardown step for explicit disposal: Dispose(true) calls it and Dispose(false) bypasses
        /// it. Its whole body forwards to ReleaseNative, so both paths release the native object
        /// the same way. Any added work that touches other managed objects belongs here rather than
        /// in ReleaseNative, because the false path never runs this method.
        /// </summary>
        private void Cleanup()
        {
            // ReleaseNative is the one release call in this class for the object behind m. Both
            // branches of Dispose(bool) funnel into it, so a change to how that object is freed
            // needs to be made in one place.
            this.ReleaseNative();
        }

        /// <summary>
        /// Because the method is internal, it hands other code in this assembly the same address
        /// that every property uses. m is neither cleared nor duplicated here, so the caller and
        /// this wrapper then refer to one native object, and a change made through either is
        /// visible through the other.
        /// </summary>
        internal unsafe BelsaTia.ViewParameters* GetNativeView()
        {
            // The field is typed as NGViewParametersPrivate* but used throughout as
            // BelsaTia.ViewParameters*. The cast only reinterprets the address, so the two types must
            // stay layout-compatible at that address.
            return (BelsaTia.ViewParameters*) this.m;
        }

        /// <summary>
        /// A lone availability flag with no value, range or default members beside it. Each read is
        /// a new call into NGViewParametersPrivate.versionAvailable and the result is not stored,
        /// so two reads can differ if the native object changes between them.
        /// </summary>
        public virtual unsafe bool versionAvailable
        {
            // Marks the returned bool as a one-byte value when this getter is marshalled, the
            // width of a C++ bool. A byte of 0 maps to false and any other byte value maps to
            // true.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.versionAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The second standalone flag, read from the same native object in the same way as
        /// versionAvailable. The two are independent native calls, so checking both costs two
        /// transitions into native code.
        /// </summary>
        public virtual unsafe bool whiteBalanceModeAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.whiteBalanceModeAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Opens the five-member pattern that every setting below repeats: this read/write value,
        /// then Min, Max and Default getters and an Available flag. orientation is an int, so a
        /// caller holding a fractional value must convert it first; for example, (int)90.6f
        /// truncates to 90 before set_orientation sees it.
        /// </summary>
        public virtual unsafe int orientation
        {
            get
            {
                // The wrapper keeps no copy of the last value written, so a read right after a
                // write returns whatever the native object reports, not a value remembered here.
                return NGViewParametersPrivate.orientation((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                // value is handed to set_orientation exactly as given. It is not compared with
                // orientationMin or orientationMax here, so any range rule is up to the native
                // setter or the caller.
                NGViewParametersPrivate.set_orientation((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        /// <summary>
        /// Range members are fetched from the native object on every read and never cached. A
        /// caller clamping v should read them once into locals: with a reported minimum of 0 and
        /// maximum of 270, Math.Max(min, Math.Min(max, v)) turns v = 400 into 270 and v = -5 into
        /// 0.
        /// </summary>
        public virtual unsafe int orientationMin
        {
            get
            {
                return NGViewParametersPrivate.orientationMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int orientationMax
        {
            get
            {
                return NGViewParametersPrivate.orientationMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Resetting the setting is written as orientation = orientationDefault, which makes two
        /// native calls: one read of the default and one set_orientation.
        /// </summary>
        public virtual unsafe int orientationDefault
        {
            get
            {
                return NGViewParametersPrivate.orientationDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Neither the getter nor the setter of orientation consults this flag. Code that must skip
        /// settings the native object does not offer has to test orientationAvailable itself before
        /// touching the value.
        /// </summary>
        public virtual unsafe bool orientationAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.orientationAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// cropAng opens the float-typed settings. Setters take a 32-bit float, so a double needs
        /// an explicit cast: (float)0.1 becomes the nearest single, 0.100000001490116..., and that
        /// is the exact value set_cropAng receives.
        /// </summary>
        public virtual unsafe float cropAng
        {
            get
            {
                return NGViewParametersPrivate.cropAng((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_cropAng((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        /// <summary>
        /// cropAngMin and cropAngMax are two separate native calls. Reading them as a pair is not
        /// atomic, so if the native object changes between the calls, the two bounds can come from
        /// different states.
        /// </summary>
        public virtual unsafe float cropAngMin
        {
            get
            {
                return NGViewParametersPrivate.cropAngMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropAngMax
        {
            get
            {
                return NGViewParametersPrivate.cropAngMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Like every Default getter, this one returns the native object's value directly. The
        /// managed side holds no defaults of its own, so changing a default means changing the
        /// native side.
        /// </summary>
        public virtual unsafe float cropAngDefault
        {
            get
            {
                return NGViewParametersPrivate.cropAngDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Same one-byte boolean marshalling as the other Available getters. The result comes
        /// straight from cropAngAvailable, and nothing in cropAng's accessors depends on it.
        /// </summary>
        public virtual unsafe bool cropAngAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropAngAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Each crop edge is its own native field access. This wrapper checks no relation between
        /// cropTop and the other edges, and setting several edges makes independent calls that run
        /// in the order of the assignments.
        /// </summary>
        public virtual unsafe float cropTop
        {
            get
            {
                return NGViewParametersPrivate.cropTop((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_cropTop((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        /// <summary>
        /// cropTopMin and cropTopMax describe only this edge's range as reported natively. Staying
        /// within them does not by itself say anything about how cropTop relates to cropBottom.
        /// </summary>
        public virtual unsafe float cropTopMin
        {
            get
            {
                return NGViewParametersPrivate.cropTopMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropTopMax
        {
            get
            {
                return NGViewParametersPrivate.cropTopMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropTopDefault
        {
            get
            {
                return NGViewParametersPrivate.cropTopDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropTopAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropTopAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Writes take effect one call at a time; there is no begin/commit pair in this class.
        /// After cropLeft is set and before cropRight is set, the native object holds only the
        /// first change, so anything reading it in between sees a half-updated crop.
        /// </summary>
        public virtual unsafe float cropLeft
        {
            get
            {
                return NGViewParametersPrivate.cropLeft((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_cropLeft((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropLeftMin
        {
            get
            {
                return NGViewParametersPrivate.cropLeftMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropLeftMax
        {
            get
            {
                return NGViewParametersPrivate.cropLeftMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropLeftDefault
        {
            get
            {
                return NGViewParametersPrivate.cropLeftDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropLeftAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropLeftAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// To test whether cropBottom sits at its default, compare cropBottom with
        /// cropBottomDefault, which takes two native reads. Exact float equality holds only when
        /// the native side returns bit-identical values for both.
        /// </summary>
        public virtual unsafe float cropBottom
        {
            get
            {
                return NGViewParametersPrivate.cropBottom((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_cropBottom((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropBottomMin
        {
            get
            {
                return NGViewParametersPrivate.cropBottomMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropBottomMax
        {
            get
            {
                return NGViewParametersPrivate.cropBottomMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropBottomDefault
        {
            get
            {
                return NGViewParametersPrivate.cropBottomDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Every Available getter is a read-only property, so availability cannot be switched from
        /// managed code through this class.
        /// </summary>
        public virtual unsafe bool cropBottomAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropBottomAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Completes the four crop edges, each following the same get/set, range and default shape.
        /// Code that copies a crop between two wrappers must copy each edge explicitly, because no
        /// member here moves the four together.
        /// </summary>
        public virtual unsafe float cropRight
        {
            get
            {
                return NGViewParametersPrivate.cropRight((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_cropRight((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropRightMin
        {
            get
            {
                return NGViewParametersPrivate.cropRightMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropRightMax
        {
            get
            {
                return NGViewParametersPrivate.cropRightMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropRightDefault
        {
            get
            {
                return NGViewParametersPrivate.cropRightDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropRightAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropRightAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// focus is a float setting whose range and default come from focusMin, focusMax and
        /// focusDefault on each access. The setter does not clamp, so a value outside that range
        /// reaches set_focus unchanged.
        /// </summary>
        public virtual unsafe float focus
        {
            get
            {
                return NGViewParametersPrivate.focus((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_focus((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float focusMin
        {
            get
            {
                return NGViewParametersPrivate.focusMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusMax
        {
            get
            {
                return NGViewParametersPrivate.focusMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusDefault
        {
            get
            {
                return NGViewParametersPrivate.focusDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool focusAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.focusAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// focusSpread is separate from focus: writing one issues no call for the other, so keeping
        /// the two consistent is left to the caller or the native side.
        /// </summary>
        public virtual unsafe float focusSpread
        {
            get
            {
                return NGViewParametersPrivate.focusSpread((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_focusSpread((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float focusSpreadMin
        {
            get
            {
                return NGViewParametersPrivate.focusSpreadMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusSpreadMax
        {
            get
            {
                return NGViewParametersPrivate.focusSpreadMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusSpreadDefault
        {
            get
            {
                return NGViewParametersPrivate.focusSpreadDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool focusSpreadAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.focusSpreadAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// tiltX and tiltY are independent float settings. Setting both is two native calls in
        /// assignment order, and nothing here writes them as a single operation.
        /// </summary>
        public virtual unsafe float tiltX
        {
            get
            {
                return NGViewParametersPrivate.tiltX((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltX((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        /// <summary>
        /// Range getters for tiltX are plain native reads with no side effects on the managed
        /// object. Calling them repeatedly, for example while building a slider, costs one native
        /// call per read.
        /// </summary>
        public virtual unsafe float tiltXMin
        {
            get
            {
                return NGViewParametersPrivate.tiltXMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltXMax
        {
            get
            {
                return NGViewParametersPrivate.tiltXMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltXDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltXDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltXAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltXAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Same float get/set shape as tiltX, against its own set of NGViewParametersPrivate
        /// functions.
        /// </summary>
        public virtual unsafe float tiltY
        {
            get
            {
                return NGViewParametersPrivate.tiltY((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltY((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float tiltYMin
        {
            get
            {
                return NGViewParametersPrivate.tiltYMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltYMax
        {
            get
            {
                return NGViewParametersPrivate.tiltYMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltYDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltYDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltYAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltYAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// tiltRotation and tiltAngle are separate float settings next to tiltX and tiltY. This
        /// class computes no value from one tilt member to another; each is a direct pass-through.
        /// </summary>
        public virtual unsafe float tiltRotation
        {
            get
            {
                return NGViewParametersPrivate.tiltRotation((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltRotation((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float tiltRotationMin
        {
            get
            {
                return NGViewParametersPrivate.tiltRotationMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltRotationMax
        {
            get
            {
                return NGViewParametersPrivate.tiltRotationMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltRotationDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltRotationDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltRotationAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltRotationAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Being virtual, tiltAngle can be overridden to add checks. No other member of this class
        /// reads or writes settings through properties, so an override changes only what outside
        /// callers see, not GetNativeView or disposal.
        /// </summary>
        public virtual unsafe float tiltAngle
        {
            get
            {
                return NGViewParametersPrivate.tiltAngle((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltAngle((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float tiltAngleMin
        {
            get
            {
                return NGViewParametersPrivate.tiltAngleMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltAngleMax
        {
            get
            {
                return NGViewParametersPrivate.tiltAngleMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltAngleDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltAngleDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltAngleAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltAngleAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// aperture follows the float pattern. A caller converting from a double, for example 5.6,
        /// must cast with (float)5.6, and the single-precision result is what set_aperture
        /// receives.
        /// </summary>
        public virtual unsafe float aperture
        {
            get
            {
                return NGViewParametersPrivate.aperture((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_aperture((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float apertureMin
        {
            get
            {
                return NGViewParametersPrivate.apertureMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float apertureMax
        {
            get
            {
                return NGViewParametersPrivate.apertureMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float apertureDefault
        {
            get
            {
                return NGViewParametersPrivate.apertureDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool apertureAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.apertureAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// perspectiveU and perspectiveV are a float pair with separate ranges and defaults. Each
        /// axis is written by its own call, so the two can be updated in either order.
        /// </summary>
        public virtual unsafe float perspectiveU
        {
            get
            {
                return NGViewParametersPrivate.perspectiveU((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_perspectiveU((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float perspectiveUMin
        {
            get
            {
                return NGViewParametersPrivate.perspectiveUMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveUMax
        {
            get
            {
                return NGViewParametersPrivate.perspectiveUMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveUDefault
        {
            get
            {
                return NGViewParametersPrivate.perspectiveUDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool perspectiveUAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.perspectiveUAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Same float get/set shape as perspectiveU, with its own Min, Max, Default and Available
        /// members.
        /// </summary>
        public virtual unsafe float perspectiveV
        {
            get
            {
                return NGViewParametersPrivate.perspectiveV((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_perspectiveV((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float perspectiveVMin
        {
            get
            {
                return NGViewParametersPrivate.perspectiveVMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveVMax
        {
            get
            {
                return NGViewParametersPrivate.perspectiveVMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveVDefault
        {
            get
            {
                return NGViewParametersPrivate.perspectiveVDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool perspectiveVAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.perspectiveVAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// pivot is a float setting separate from stereoPivot below. Writing one does not touch the
        /// other in this wrapper.
        /// </summary>
        public virtual unsafe float pivot
        {
            get
            {
                return NGViewParametersPrivate.pivot((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_pivot((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float pivotMin
        {
            get
            {
                return NGViewParametersPrivate.pivotMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float pivotMax
        {
            get
            {
                return NGViewParametersPrivate.pivotMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float pivotDefault
        {
            get
            {
                return NGViewParametersPrivate.pivotDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool pivotAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.pivotAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Part of the stereo group with stereoBaseline and stereoAngle. Each of the three is its
        /// own native value with its own range, and setting them together is three calls.
        /// </summary>
        public virtual unsafe float stereoPivot
        {
            get
            {
                return NGViewParametersPrivate.stereoPivot((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_stereoPivot((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float stereoPivotMin
        {
            get
            {
                return NGViewParametersPrivate.stereoPivotMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoPivotMax
        {
            get
            {
                return NGViewParametersPrivate.stereoPivotMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoPivotDefault
        {
            get
            {
                return NGViewParametersPrivate.stereoPivotDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool stereoPivotAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.stereoPivotAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Follows the float five-member shape. A new setting added to this class follows the same
        /// pattern, with NGViewParametersPrivate functions named X, set_X, XMin, XMax, XDefault and
        /// XAvailable to match.
        /// </summary>
        public virtual unsafe float stereoBaseline
        {
            get
            {
                return NGViewParametersPrivate.stereoBaseline((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_stereoBaseline((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float stereoBaselineMin
        {
            get
            {
                return NGViewParametersPrivate.stereoBaselineMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoBaselineMax
        {
            get
            {
                return NGViewParametersPrivate.stereoBaselineMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoBaselineDefault
        {
            get
            {
                return NGViewParametersPrivate.stereoBaselineDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool stereoBaselineAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.stereoBaselineAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Last of the stereo values. As with the other floats, reading stereoAngle after writing
        /// it returns the native object's current value rather than a copy kept here.
        /// </summary>
        public virtual unsafe float stereoAngle
        {
            get
            {
                return NGViewParametersPrivate.stereoAngle((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_stereoAngle((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float stereoAngleMin
        {
            get
            {
                return NGViewParametersPrivate.stereoAngleMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoAngleMax
        {
            get
            {
                return NGViewParametersPrivate.stereoAngleMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoAngleDefault
        {
            get
            {
                return NGViewParametersPrivate.stereoAngleDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool stereoAngleAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.stereoAngleAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// exposure is a float, unlike the int-typed tone settings that follow. For exposure, a
        /// fractional value such as 0.5f passes through unchanged, while those int settings need an
        /// explicit conversion.
        /// </summary>
        public virtual unsafe float exposure
        {
            get
            {
                return NGViewParametersPrivate.exposure((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_exposure((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float exposureMin
        {
            get
            {
                return NGViewParametersPrivate.exposureMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float exposureMax
        {
            get
            {
                return NGViewParametersPrivate.exposureMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float exposureDefault
        {
            get
            {
                return NGViewParametersPrivate.exposureDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool exposureAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.exposureAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// temperature is an int setting, so temperatureMin, temperatureMax and temperatureDefault
        /// are ints too. Converting with (int)5500.7 truncates toward zero and passes 5500, while
        /// Math.Round(5500.7) cast to int passes 5501.
        /// </summary>
        public virtual unsafe int temperature
        {
            get
            {
                return NGViewParametersPrivate.temperature((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_temperature((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int temperatureMin
        {
            get
            {
                return NGViewParametersPrivate.temperatureMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int temperatureMax
        {
            get
            {
                return NGViewParametersPrivate.temperatureMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int temperatureDefault
        {
            get
            {
                return NGViewParametersPrivate.temperatureDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool temperatureAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.temperatureAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// tint is an int, set independently of temperature. Adjusting both is two separate native
        /// calls.
        /// </summary>
        public virtual unsafe int tint
        {
            get
            {
                return NGViewParametersPrivate.tint((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tint((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int tintMin
        {
            get
            {
                return NGViewParametersPrivate.tintMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int tintMax
        {
            get
            {
                return NGViewParametersPrivate.tintMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int tintDefault
        {
            get
            {
                return NGViewParametersPrivate.tintDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tintAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tintAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// blacks, whites, shadows and highlights are four independent int settings. Each one's
        /// range is reported separately by its own Min and Max getters, so code must not assume the
        /// four share a range.
        /// </summary>
        public virtual unsafe int blacks
        {
            get
            {
                return NGViewParametersPrivate.blacks((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_blacks((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int blacksMin
        {
            get
            {
                return NGViewParametersPrivate.blacksMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int blacksMax
        {
            get
            {
                return NGViewParametersPrivate.blacksMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int blacksDefault
        {
            get
            {
                return NGViewParametersPrivate.blacksDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool blacksAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.blacksAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Same int get/set shape as blacks; whitesDefault is read from the native object on each
        /// access.
        /// </summary>
        public virtual unsafe int whites
        {
            get
            {
                return NGViewParametersPrivate.whites((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_whites((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int whitesMin
        {
            get
            {
                return NGViewParametersPrivate.whitesMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int whitesMax
        {
            get
            {
                return NGViewParametersPrivate.whitesMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int whitesDefault
        {
            get
            {
                return NGViewParametersPrivate.whitesDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool whitesAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.whitesAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// int tone setting; the setter passes value unchanged to set_shadows, so a value outside
        /// shadowsMin..shadowsMax is not stopped here.
        /// </summary>
        public virtual unsafe int shadows
        {
            get
            {
                return NGViewParametersPrivate.shadows((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_shadows((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int shadowsMin
        {
            get
            {
                return NGViewParametersPrivate.shadowsMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int shadowsMax
        {
            get
            {
                return NGViewParametersPrivate.shadowsMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int shadowsDefault
        {
            get
            {
                return NGViewParametersPrivate.shadowsDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool shadowsAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.shadowsAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Last of the four int tone settings, wrapped exactly like blacks, whites and shadows.
        /// </summary>
        public virtual unsafe int highlights
        {
            get
            {
                return NGViewParametersPrivate.highlights((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_highlights((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int highlightsMin
        {
            get
            {
                return NGViewParametersPrivate.highlightsMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int highlightsMax
        {
            get
            {
                return NGViewParametersPrivate.highlightsMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int highlightsDefault
        {
            get
            {
                return NGViewParametersPrivate.highlightsDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool highlightsAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.highlightsAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// luminanceNoiseReduction and colorNoiseReduction are separate int settings. Each has its
        /// own range, default and availability flag, and neither accessor touches the other.
        /// </summary>
        public virtual unsafe int luminanceNoiseReduction
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReduction((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_luminanceNoiseReduction((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int luminanceNoiseReductionMin
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int luminanceNoiseReductionMax
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int luminanceNoiseReductionDefault
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool luminanceNoiseReductionAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// int setting wrapped like luminanceNoiseReduction; colorNoiseReductionAvailable is the
        /// flag to test before offering it.
        /// </summary>
        public virtual unsafe int colorNoiseReduction
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReduction((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_colorNoiseReduction((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int colorNoiseReductionMin
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int colorNoiseReductionMax
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int colorNoiseReductionDefault
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool colorNoiseReductionAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The sharpening settings mix types: sharpness, sharpenDetail and sharpenEdgeMasking are
        /// ints, while sharpenRadius is a float. Code that handles them generically must keep the
        /// types apart.
        /// </summary>
        public virtual unsafe int sharpness
        {
            get
            {
                return NGViewParametersPrivate.sharpness((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_sharpness((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int sharpnessMin
        {
            get
            {
                return NGViewParametersPrivate.sharpnessMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int sharpnessMax
        {
            get
            {
                return NGViewParametersPrivate.sharpnessMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int sharpnessDefault
        {
            get
            {
                return NGViewParametersPrivate.sharpnessDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool sharpnessAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.sharpnessAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The float member of the sharpening group. A value such as 1.25f reaches
        /// set_sharpenRadius as is, whereas the int siblings would need it converted first.
        /// </summary>
        public virtual unsafe float sharpenRadius
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadius((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_sharpenRadius((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float sharpenRadiusMin
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadiusMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float sharpenRadiusMax
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadiusMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float sharpenRadiusDefault
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadiusDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool sharpenRadiusAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.sharpenRadiusAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// contrast, saturation and vibrance are independent int settings. Each write is its own
        /// native call, and none of them is derived from another here.
        /// </summary>
        public virtual unsafe int contrast
        {
            get
            {
                return NGViewParametersPrivate.contrast((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_contrast((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int contrastMin
        {
            get
            {
                return NGViewParametersPrivate.contrastMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int contrastMax
        {
            get
            {
                return NGViewParametersPrivate.contrastMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int contrastDefault
        {
            get
            {
                return NGViewParametersPrivate.contrastDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool contrastAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.contrastAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Overall saturation, separate from the per-colour saturationRed through saturationYellow
        /// below. Writing this value issues no calls for the per-colour members.
        /// </summary>
        public virtual unsafe int saturation
        {
            get
            {
                return NGViewParametersPrivate.saturation((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturation((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationMin
        {
            get
            {
                return NGViewParametersPrivate.saturationMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationMax
        {
            get
            {
                return NGViewParametersPrivate.saturationMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// int setting wrapped like contrast and saturation; vibranceDefault is the value to assign
        /// for a reset.
        /// </summary>
        public virtual unsafe int vibrance
        {
            get
            {
                return NGViewParametersPrivate.vibrance((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_vibrance((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int vibranceMin
        {
            get
            {
                return NGViewParametersPrivate.vibranceMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int vibranceMax
        {
            get
            {
                return NGViewParametersPrivate.vibranceMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int vibranceDefault
        {
            get
            {
                return NGViewParametersPrivate.vibranceDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool vibranceAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.vibranceAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// panX and panY are float settings read and written separately. A two-axis move is two
        /// calls, and between them the native object holds only the first axis.
        /// </summary>
        public virtual unsafe float panX
        {
            get
            {
                return NGViewParametersPrivate.panX((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_panX((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float panXMin
        {
            get
            {
                return NGViewParametersPrivate.panXMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panXMax
        {
            get
            {
                return NGViewParametersPrivate.panXMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panXDefault
        {
            get
            {
                return NGViewParametersPrivate.panXDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool panXAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.panXAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Same float shape as panX, with its own range from panYMin and panYMax.
        /// </summary>
        public virtual unsafe float panY
        {
            get
            {
                return NGViewParametersPrivate.panY((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_panY((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float panYMin
        {
            get
            {
                return NGViewParametersPrivate.panYMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panYMax
        {
            get
            {
                return NGViewParametersPrivate.panYMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panYDefault
        {
            get
            {
                return NGViewParametersPrivate.panYDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool panYAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.panYAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// zoom is a float with its own range. Because the wrapper does not clamp, a caller scaling
        /// by a factor should bound the product with zoomMin and zoomMax itself; for example, with
        /// a reported maximum of 4, 3 * 2 = 6 would need reducing to 4.
        /// </summary>
        public virtual unsafe float zoom
        {
            get
            {
                return NGViewParametersPrivate.zoom((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_zoom((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float zoomMin
        {
            get
            {
                return NGViewParametersPrivate.zoomMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float zoomMax
        {
            get
            {
                return NGViewParametersPrivate.zoomMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float zoomDefault
        {
            get
            {
                return NGViewParametersPrivate.zoomDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool zoomAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.zoomAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The first of six per-colour int saturation settings: red, green, blue, cyan, magenta and
        /// yellow. Each has its own range, default and availability, and each write is a separate
        /// native call.
        /// </summary>
        public virtual unsafe int saturationRed
        {
            get
            {
                return NGViewParametersPrivate.saturationRed((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationRed((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationRedMin
        {
            get
            {
                return NGViewParametersPrivate.saturationRedMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationRedMax
        {
            get
            {
                return NGViewParametersPrivate.saturationRedMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationRedDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationRedDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationRedAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationRedAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Same int shape as saturationRed; no member here changes several colour channels at once.
        /// </summary>
        public virtual unsafe int saturationGreen
        {
            get
            {
                return NGViewParametersPrivate.saturationGreen((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationGreen((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationGreenMin
        {
            get
            {
                return NGViewParametersPrivate.saturationGreenMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationGreenMax
        {
            get
            {
                return NGViewParametersPrivate.saturationGreenMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationGreenDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationGreenDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationGreenAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationGreenAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Per-colour int setting, read fresh from the native object on every access.
        /// </summary>
        public virtual unsafe int saturationBlue
        {
            get
            {
                return NGViewParametersPrivate.saturationBlue((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationBlue((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationBlueMin
        {
            get
            {
                return NGViewParametersPrivate.saturationBlueMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationBlueMax
        {
            get
            {
                return NGViewParametersPrivate.saturationBlueMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationBlueDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationBlueDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationBlueAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationBlueAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Per-colour int setting; check saturationCyanAvailable before showing it.
        /// </summary>
        public virtual unsafe int saturationCyan
        {
            get
            {
                return NGViewParametersPrivate.saturationCyan((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationCyan((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationCyanMin
        {
            get
            {
                return NGViewParametersPrivate.saturationCyanMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationCyanMax
        {
            get
            {
                return NGViewParametersPrivate.saturationCyanMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationCyanDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationCyanDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationCyanAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationCyanAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Per-colour int setting, wrapped like the others, with the value passed to
        /// set_saturationMagenta unchanged.
        /// </summary>
        public virtual unsafe int saturationMagenta
        {
            get
            {
                return NGViewParametersPrivate.saturationMagenta((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationMagenta((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationMagentaMin
        {
            get
            {
                return NGViewParametersPrivate.saturationMagentaMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationMagentaMax
        {
            get
            {
                return NGViewParametersPrivate.saturationMagentaMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationMagentaDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationMagentaDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationMagentaAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationMagentaAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Last of the six per-colour saturation settings. Resetting all six takes six Default
        /// reads and six writes.
        /// </summary>
        public virtual unsafe int saturationYellow
        {
            get
            {
                return NGViewParametersPrivate.saturationYellow((BelsaTia.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationYellow((BelsaTia.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationYellowMin
        {
            get
            {
                return NGViewParametersPrivate.saturationYellowMin((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationYellowMax
        {
            get
            {
                return NGViewParametersPrivate.saturationYellowMax((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationYellowDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationYellowDefault((BelsaTia.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationYellowAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationYellowAvailable((BelsaTia.ViewParameters*) this.m);
            }
        }

		/// <summary>
		/// int member of the sharpening group, beside sharpness and sharpenEdgeMasking, with the
		/// usual range, default and availability getters.
		/// </summary>
		public virtual unsafe int sharpenDetail
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetail((BelsaTia.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_sharpenDetail((BelsaTia.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe int sharpenDetailMin
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetailMin((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenDetailMax
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetailMax((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenDetailDefault
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetailDefault((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool sharpenDetailAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.sharpenDetailAvailable((BelsaTia.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// int sharpening setting; like the rest, its setter performs no range check against
		/// sharpenEdgeMaskingMin or sharpenEdgeMaskingMax.
		/// </summary>
		public virtual unsafe int sharpenEdgeMasking
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMasking((BelsaTia.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_sharpenEdgeMasking((BelsaTia.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe int sharpenEdgeMaskingMin
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingMin((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenEdgeMaskingMax
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingMax((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenEdgeMaskingDefault
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingDefault((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool sharpenEdgeMaskingAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingAvailable((BelsaTia.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// A boolean setting, so both directions carry MarshalAs U1: the getter's result and the
		/// setter's value each cross as one byte.
		/// </summary>
		public virtual unsafe bool useDefringe
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringe((BelsaTia.ViewParameters*) this.m);
			}
			// Marks the setter's value as a one-byte boolean, matching the getter's return, so
			// true and false reach set_useDefringe in the same width they are read back in.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NGViewParametersPrivate.set_useDefringe((BelsaTia.ViewParameters*) this.m, value);
			}
		}

		/// <summary>
		/// For this boolean setting, the range is itself reported as two bools, useDefringeMin and
		/// useDefringeMax. Only false and true are possible, so a caller can read the pair as the
		/// set of values the native side reports as allowed.
		/// </summary>
		public virtual unsafe bool useDefringeMin
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeMin((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useDefringeMax
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeMax((BelsaTia.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// The default is a bool read natively; assigning useDefringe = useDefringeDefault resets
		/// it with one read and one write.
		/// </summary>
		public virtual unsafe bool useDefringeDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeDefault((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useDefringeAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeAvailable((BelsaTia.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// defringeRadius is a float and defringeThreshold below is an int, so the two defringe
		/// values need different conversions. Neither setter checks useDefringe before writing.
		/// </summary>
		public virtual unsafe float defringeRadius
		{
			get
			{
				return NGViewParametersPrivate.defringeRadius((BelsaTia.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_defringeRadius((BelsaTia.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe float defringeRadiusMin
		{
			get
			{
				return NGViewParametersPrivate.defringeRadiusMin((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe float defringeRadiusMax
		{
			get
			{
				return NGViewParametersPrivate.defringeRadiusMax((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe float defringeRadiusDefault
		{
			get
			{
				return NGViewParametersPrivate.defringeRadiusDefault((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool defringeRadiusAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.defringeRadiusAvailable((BelsaTia.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// int defringe setting; a fractional value must be converted by the caller, for example
		/// (int)12.9 gives 12.
		/// </summary>
		public virtual unsafe int defringeThreshold
		{
			get
			{
				return NGViewParametersPrivate.defringeThreshold((BelsaTia.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_defringeThreshold((BelsaTia.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe int defringeThresholdMin
		{
			get
			{
				return NGViewParametersPrivate.defringeThresholdMin((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int defringeThresholdMax
		{
			get
			{
				return NGViewParametersPrivate.defringeThresholdMax((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int defringeThresholdDefault
		{
			get
			{
				return NGViewParametersPrivate.defringeThresholdDefault((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool defringeThresholdAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.defringeThresholdAvailable((BelsaTia.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// A second boolean setting with the same one-byte marshalling in both directions as
		/// useDefringe.
		/// </summary>
		public virtual unsafe bool useReduceFlare
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlare((BelsaTia.ViewParameters*) this.m);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NGViewParametersPrivate.set_useReduceFlare((BelsaTia.ViewParameters*) this.m, value);
			}
		}

		/// <summary>
		/// As with useDefringeMin and useDefringeMax, the bounds of this bool setting are
		/// themselves bools read from the native object.
		/// </summary>
		public virtual unsafe bool useReduceFlareMin
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareMin((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useReduceFlareMax
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareMax((BelsaTia.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useReduceFlareDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareDefault((BelsaTia.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// Last Available flag in the class; like the others, it is consulted by none of this
		/// class's setters.
		/// </summary>
		public virtual unsafe bool useReduceFlareAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareAvailable((BelsaTia.ViewParameters*) this.m);
			}
		}

        /// <summary>
        /// Allows corrupted-state exceptions raised during this method, such as access violations
        /// from native code, to reach exception handlers placed in it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // true marks an explicit Dispose call; it goes through Cleanup, which then calls
            // ReleaseNative.
            if (disposing)
            {
                this.Cleanup();
            }
            else
            {
                // With disposing false, Cleanup is skipped and ReleaseNative runs directly, so
                // that path must rely only on what ReleaseNative itself does.
                this.ReleaseNative();
            }
        }

        /// <summary>
        /// Public entry point of the dispose pattern. It performs explicit disposal, then tells the
        /// garbage collector not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            // Runs the explicit-disposal branch, Cleanup followed by ReleaseNative, before
            // finalization is suppressed.
            this.Dispose(true);
            // Called after Dispose(true), so if that call throws, finalization stays registered;
            // on success, any finalizer for this object is skipped, because the native release has
            // already run.
            GC.SuppressFinalize(this);
        }
    }
}

namespace Alsarel.UI.Models
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.ExceptionServices;

    public partial class NGViewParameters : IViewParameters, IDisposable
    {
        /// <summary>
        /// Pointer to the native settings object that this wrapper owns. Every accessor below
        /// reinterprets it as NG.ViewParameters* and passes it to the matching static
        /// NGViewParametersPrivate function with no null or liveness check. It must therefore point
        /// at a live native object whenever any property is read or written.
        /// </summary>
        private unsafe NGViewParametersPrivate* m;
        /// <summary>
        /// Disposal from Dispose(true) goes through here rather than straight to ReleaseNative. Any
        /// managed-side teardown added later belongs in this method, because the finalizer path
        /// never reaches it.
        /// </summary>
        private void Cleanup()
        {
            // Both disposal paths end in this call. If it is moved or duplicated, check that the
            // native object is released once per release path.
            this.ReleaseNative();
        }

        /// <summary>
        /// Hands out the same pointer the properties use, cast to the engine's view type. The
        /// caller does not own it and must not use it after this wrapper is disposed. It must not
        /// release it either, or the next property access here would touch freed memory.
        /// </summary>
        public unsafe NG.ViewParameters* GetNativeView()
        {
            // The field is typed as NGViewParametersPrivate* but used throughout as
            // NG.ViewParameters*. The cast only reinterprets the address, so the two types must
            // stay layout-compatible at that address.
            return (NG.ViewParameters*) this.m;
        }

        /// <summary>
        /// Each setting below follows one pattern. The value property reads or writes it, and Min,
        /// Max and Default give the native range and initial value. Available reports whether the
        /// engine supports the setting for the current image. These are read live from the native
        /// object on every access and are never cached here.
        /// </summary>
        public virtual unsafe bool versionAvailable
        {
            // U1 marshals the result as a single byte, the size of a native C++ bool, instead of
            // the four-byte Win32 BOOL that managed bool defaults to. Every bool getter and setter
            // in this class uses the same attribute for the same reason.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.versionAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Only availability is exposed for the white-balance mode. No value, range or default
        /// accessor for it exists in this class.
        /// </summary>
        public virtual unsafe bool whiteBalanceModeAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.whiteBalanceModeAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Orientation is an integer setting, not an angle in float degrees like cropAng and
        /// tiltRotation.
        /// </summary>
        public virtual unsafe int orientation
        {
            get
            {
                return NGViewParametersPrivate.orientation((NG.ViewParameters*) this.m);
            }
            set
            {
                // The setter passes the value through unchanged, and this wrapper does no clamping
                // against orientationMin or orientationMax. The same holds for every setter in the
                // class. Callers that need the value kept in range must check the Min and Max
                // properties themselves before assigning.
                NGViewParametersPrivate.set_orientation((NG.ViewParameters*) this.m, value);
            }
        }

        /// <summary>
        /// The range bounds are fetched from native code on each read rather than stored. A caller
        /// that caches them may hold stale bounds if the native side changes them.
        /// </summary>
        public virtual unsafe int orientationMin
        {
            get
            {
                return NGViewParametersPrivate.orientationMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int orientationMax
        {
            get
            {
                return NGViewParametersPrivate.orientationMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int orientationDefault
        {
            get
            {
                return NGViewParametersPrivate.orientationDefault((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Callers should check this before using the value or its range. The wrapper itself never
        /// consults any Available flag before forwarding a get or set.
        /// </summary>
        public virtual unsafe bool orientationAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.orientationAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The crop is described by an angle plus four edge values: top, left, bottom and right.
        /// Each has its own independent range. This wrapper enforces no relation between the edges,
        /// such as left staying below right.
        /// </summary>
        public virtual unsafe float cropAng
        {
            get
            {
                return NGViewParametersPrivate.cropAng((NG.ViewParameters*) this.m);
            }
            set
            {
                // Written straight through to native code. Other crop edges are not adjusted here
                // when this changes.
                NGViewParametersPrivate.set_cropAng((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropAngMin
        {
            get
            {
                return NGViewParametersPrivate.cropAngMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropAngMax
        {
            get
            {
                return NGViewParametersPrivate.cropAngMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropAngDefault
        {
            get
            {
                return NGViewParametersPrivate.cropAngDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropAngAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropAngAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// One of the four crop edges. It is set independently of the other three.
        /// </summary>
        public virtual unsafe float cropTop
        {
            get
            {
                return NGViewParametersPrivate.cropTop((NG.ViewParameters*) this.m);
            }
            set
            {
                // Not validated against cropBottom here; the two edges are written separately.
                NGViewParametersPrivate.set_cropTop((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropTopMin
        {
            get
            {
                return NGViewParametersPrivate.cropTopMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropTopMax
        {
            get
            {
                return NGViewParametersPrivate.cropTopMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropTopDefault
        {
            get
            {
                return NGViewParametersPrivate.cropTopDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropTopAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropTopAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// One of the four crop edges. It is set independently of the other three.
        /// </summary>
        public virtual unsafe float cropLeft
        {
            get
            {
                return NGViewParametersPrivate.cropLeft((NG.ViewParameters*) this.m);
            }
            set
            {
                // Not validated against cropRight here; the two edges are written separately.
                NGViewParametersPrivate.set_cropLeft((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropLeftMin
        {
            get
            {
                return NGViewParametersPrivate.cropLeftMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropLeftMax
        {
            get
            {
                return NGViewParametersPrivate.cropLeftMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropLeftDefault
        {
            get
            {
                return NGViewParametersPrivate.cropLeftDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropLeftAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropLeftAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// One of the four crop edges. It is set independently of the other three.
        /// </summary>
        public virtual unsafe float cropBottom
        {
            get
            {
                return NGViewParametersPrivate.cropBottom((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_cropBottom((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropBottomMin
        {
            get
            {
                return NGViewParametersPrivate.cropBottomMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropBottomMax
        {
            get
            {
                return NGViewParametersPrivate.cropBottomMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropBottomDefault
        {
            get
            {
                return NGViewParametersPrivate.cropBottomDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropBottomAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropBottomAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// One of the four crop edges. It is set independently of the other three.
        /// </summary>
        public virtual unsafe float cropRight
        {
            get
            {
                return NGViewParametersPrivate.cropRight((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_cropRight((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float cropRightMin
        {
            get
            {
                return NGViewParametersPrivate.cropRightMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropRightMax
        {
            get
            {
                return NGViewParametersPrivate.cropRightMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float cropRightDefault
        {
            get
            {
                return NGViewParametersPrivate.cropRightDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool cropRightAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.cropRightAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Focus and focusSpread are separate native values with separate ranges. Changing one does
        /// not touch the other through this wrapper.
        /// </summary>
        public virtual unsafe float focus
        {
            get
            {
                return NGViewParametersPrivate.focus((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_focus((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float focusMin
        {
            get
            {
                return NGViewParametersPrivate.focusMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusMax
        {
            get
            {
                return NGViewParametersPrivate.focusMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusDefault
        {
            get
            {
                return NGViewParametersPrivate.focusDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool focusAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.focusAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Independent of focus as far as this wrapper is concerned. Any interaction between the
        /// two is handled in native code.
        /// </summary>
        public virtual unsafe float focusSpread
        {
            get
            {
                return NGViewParametersPrivate.focusSpread((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_focusSpread((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float focusSpreadMin
        {
            get
            {
                return NGViewParametersPrivate.focusSpreadMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusSpreadMax
        {
            get
            {
                return NGViewParametersPrivate.focusSpreadMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float focusSpreadDefault
        {
            get
            {
                return NGViewParametersPrivate.focusSpreadDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool focusSpreadAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.focusSpreadAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// tiltX, tiltY, tiltRotation and tiltAngle are four separate native settings. Each is
        /// forwarded alone, so a caller moving several at once sees intermediate combinations
        /// between the calls.
        /// </summary>
        public virtual unsafe float tiltX
        {
            get
            {
                return NGViewParametersPrivate.tiltX((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltX((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float tiltXMin
        {
            get
            {
                return NGViewParametersPrivate.tiltXMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltXMax
        {
            get
            {
                return NGViewParametersPrivate.tiltXMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltXDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltXDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltXAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltXAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see tiltX for how the tilt settings relate.
        /// </summary>
        public virtual unsafe float tiltY
        {
            get
            {
                return NGViewParametersPrivate.tiltY((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltY((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float tiltYMin
        {
            get
            {
                return NGViewParametersPrivate.tiltYMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltYMax
        {
            get
            {
                return NGViewParametersPrivate.tiltYMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltYDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltYDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltYAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltYAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see tiltX for how the tilt settings relate.
        /// </summary>
        public virtual unsafe float tiltRotation
        {
            get
            {
                return NGViewParametersPrivate.tiltRotation((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltRotation((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float tiltRotationMin
        {
            get
            {
                return NGViewParametersPrivate.tiltRotationMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltRotationMax
        {
            get
            {
                return NGViewParametersPrivate.tiltRotationMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltRotationDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltRotationDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltRotationAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltRotationAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see tiltX for how the tilt settings relate.
        /// </summary>
        public virtual unsafe float tiltAngle
        {
            get
            {
                return NGViewParametersPrivate.tiltAngle((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tiltAngle((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float tiltAngleMin
        {
            get
            {
                return NGViewParametersPrivate.tiltAngleMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltAngleMax
        {
            get
            {
                return NGViewParametersPrivate.tiltAngleMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float tiltAngleDefault
        {
            get
            {
                return NGViewParametersPrivate.tiltAngleDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tiltAngleAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tiltAngleAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// A float setting with its own native range and default; the value is passed through
        /// unchanged.
        /// </summary>
        public virtual unsafe float aperture
        {
            get
            {
                return NGViewParametersPrivate.aperture((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_aperture((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float apertureMin
        {
            get
            {
                return NGViewParametersPrivate.apertureMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float apertureMax
        {
            get
            {
                return NGViewParametersPrivate.apertureMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float apertureDefault
        {
            get
            {
                return NGViewParametersPrivate.apertureDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool apertureAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.apertureAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// perspectiveU and perspectiveV are set separately. A caller moving both sees the
        /// intermediate state between the two native writes.
        /// </summary>
        public virtual unsafe float perspectiveU
        {
            get
            {
                return NGViewParametersPrivate.perspectiveU((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_perspectiveU((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float perspectiveUMin
        {
            get
            {
                return NGViewParametersPrivate.perspectiveUMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveUMax
        {
            get
            {
                return NGViewParametersPrivate.perspectiveUMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveUDefault
        {
            get
            {
                return NGViewParametersPrivate.perspectiveUDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool perspectiveUAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.perspectiveUAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see perspectiveU.
        /// </summary>
        public virtual unsafe float perspectiveV
        {
            get
            {
                return NGViewParametersPrivate.perspectiveV((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_perspectiveV((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float perspectiveVMin
        {
            get
            {
                return NGViewParametersPrivate.perspectiveVMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveVMax
        {
            get
            {
                return NGViewParametersPrivate.perspectiveVMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float perspectiveVDefault
        {
            get
            {
                return NGViewParametersPrivate.perspectiveVDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool perspectiveVAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.perspectiveVAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// pivot and stereoPivot are distinct native settings with separate ranges.
        /// </summary>
        public virtual unsafe float pivot
        {
            get
            {
                return NGViewParametersPrivate.pivot((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_pivot((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float pivotMin
        {
            get
            {
                return NGViewParametersPrivate.pivotMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float pivotMax
        {
            get
            {
                return NGViewParametersPrivate.pivotMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float pivotDefault
        {
            get
            {
                return NGViewParametersPrivate.pivotDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool pivotAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.pivotAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// stereoPivot, stereoBaseline and stereoAngle are independent native values here. No
        /// combined setter exists, so updates happen one field at a time.
        /// </summary>
        public virtual unsafe float stereoPivot
        {
            get
            {
                return NGViewParametersPrivate.stereoPivot((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_stereoPivot((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float stereoPivotMin
        {
            get
            {
                return NGViewParametersPrivate.stereoPivotMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoPivotMax
        {
            get
            {
                return NGViewParametersPrivate.stereoPivotMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoPivotDefault
        {
            get
            {
                return NGViewParametersPrivate.stereoPivotDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool stereoPivotAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.stereoPivotAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see stereoPivot.
        /// </summary>
        public virtual unsafe float stereoBaseline
        {
            get
            {
                return NGViewParametersPrivate.stereoBaseline((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_stereoBaseline((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float stereoBaselineMin
        {
            get
            {
                return NGViewParametersPrivate.stereoBaselineMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoBaselineMax
        {
            get
            {
                return NGViewParametersPrivate.stereoBaselineMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoBaselineDefault
        {
            get
            {
                return NGViewParametersPrivate.stereoBaselineDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool stereoBaselineAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.stereoBaselineAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see stereoPivot.
        /// </summary>
        public virtual unsafe float stereoAngle
        {
            get
            {
                return NGViewParametersPrivate.stereoAngle((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_stereoAngle((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float stereoAngleMin
        {
            get
            {
                return NGViewParametersPrivate.stereoAngleMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoAngleMax
        {
            get
            {
                return NGViewParametersPrivate.stereoAngleMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float stereoAngleDefault
        {
            get
            {
                return NGViewParametersPrivate.stereoAngleDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool stereoAngleAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.stereoAngleAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Exposure is a float. The colour and tone settings that follow it are all int, so values
        /// moved between them need an explicit conversion.
        /// </summary>
        public virtual unsafe float exposure
        {
            get
            {
                return NGViewParametersPrivate.exposure((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_exposure((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float exposureMin
        {
            get
            {
                return NGViewParametersPrivate.exposureMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float exposureMax
        {
            get
            {
                return NGViewParametersPrivate.exposureMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float exposureDefault
        {
            get
            {
                return NGViewParametersPrivate.exposureDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool exposureAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.exposureAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The colour and tone settings from here on are int-valued. A float from a UI slider must
        /// be rounded or truncated before assignment, and the native range still applies after
        /// that.
        /// </summary>
        public virtual unsafe int temperature
        {
            get
            {
                return NGViewParametersPrivate.temperature((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_temperature((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int temperatureMin
        {
            get
            {
                return NGViewParametersPrivate.temperatureMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int temperatureMax
        {
            get
            {
                return NGViewParametersPrivate.temperatureMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int temperatureDefault
        {
            get
            {
                return NGViewParametersPrivate.temperatureDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool temperatureAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.temperatureAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// An int setting, forwarded unchanged with no range check here.
        /// </summary>
        public virtual unsafe int tint
        {
            get
            {
                return NGViewParametersPrivate.tint((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_tint((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int tintMin
        {
            get
            {
                return NGViewParametersPrivate.tintMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int tintMax
        {
            get
            {
                return NGViewParametersPrivate.tintMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int tintDefault
        {
            get
            {
                return NGViewParametersPrivate.tintDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool tintAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.tintAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// blacks, whites, shadows and highlights are four separate native values. Setting one does
        /// not rebalance the others through this wrapper.
        /// </summary>
        public virtual unsafe int blacks
        {
            get
            {
                return NGViewParametersPrivate.blacks((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_blacks((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int blacksMin
        {
            get
            {
                return NGViewParametersPrivate.blacksMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int blacksMax
        {
            get
            {
                return NGViewParametersPrivate.blacksMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int blacksDefault
        {
            get
            {
                return NGViewParametersPrivate.blacksDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool blacksAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.blacksAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see blacks.
        /// </summary>
        public virtual unsafe int whites
        {
            get
            {
                return NGViewParametersPrivate.whites((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_whites((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int whitesMin
        {
            get
            {
                return NGViewParametersPrivate.whitesMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int whitesMax
        {
            get
            {
                return NGViewParametersPrivate.whitesMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int whitesDefault
        {
            get
            {
                return NGViewParametersPrivate.whitesDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool whitesAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.whitesAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see blacks.
        /// </summary>
        public virtual unsafe int shadows
        {
            get
            {
                return NGViewParametersPrivate.shadows((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_shadows((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int shadowsMin
        {
            get
            {
                return NGViewParametersPrivate.shadowsMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int shadowsMax
        {
            get
            {
                return NGViewParametersPrivate.shadowsMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int shadowsDefault
        {
            get
            {
                return NGViewParametersPrivate.shadowsDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool shadowsAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.shadowsAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see blacks.
        /// </summary>
        public virtual unsafe int highlights
        {
            get
            {
                return NGViewParametersPrivate.highlights((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_highlights((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int highlightsMin
        {
            get
            {
                return NGViewParametersPrivate.highlightsMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int highlightsMax
        {
            get
            {
                return NGViewParametersPrivate.highlightsMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int highlightsDefault
        {
            get
            {
                return NGViewParametersPrivate.highlightsDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool highlightsAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.highlightsAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// luminanceNoiseReduction and colorNoiseReduction are independent native settings, each
        /// with its own range.
        /// </summary>
        public virtual unsafe int luminanceNoiseReduction
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReduction((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_luminanceNoiseReduction((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int luminanceNoiseReductionMin
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int luminanceNoiseReductionMax
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int luminanceNoiseReductionDefault
        {
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool luminanceNoiseReductionAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.luminanceNoiseReductionAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see luminanceNoiseReduction.
        /// </summary>
        public virtual unsafe int colorNoiseReduction
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReduction((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_colorNoiseReduction((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int colorNoiseReductionMin
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int colorNoiseReductionMax
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int colorNoiseReductionDefault
        {
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool colorNoiseReductionAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.colorNoiseReductionAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The sharpening controls mix types. sharpness, sharpenDetail and sharpenEdgeMasking are
        /// int, while sharpenRadius is float.
        /// </summary>
        public virtual unsafe int sharpness
        {
            get
            {
                return NGViewParametersPrivate.sharpness((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_sharpness((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int sharpnessMin
        {
            get
            {
                return NGViewParametersPrivate.sharpnessMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int sharpnessMax
        {
            get
            {
                return NGViewParametersPrivate.sharpnessMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int sharpnessDefault
        {
            get
            {
                return NGViewParametersPrivate.sharpnessDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool sharpnessAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.sharpnessAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The one float among the sharpening settings; its range bounds are float too.
        /// </summary>
        public virtual unsafe float sharpenRadius
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadius((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_sharpenRadius((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float sharpenRadiusMin
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadiusMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float sharpenRadiusMax
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadiusMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float sharpenRadiusDefault
        {
            get
            {
                return NGViewParametersPrivate.sharpenRadiusDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool sharpenRadiusAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.sharpenRadiusAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// An int setting, forwarded unchanged with no range check here.
        /// </summary>
        public virtual unsafe int contrast
        {
            get
            {
                return NGViewParametersPrivate.contrast((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_contrast((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int contrastMin
        {
            get
            {
                return NGViewParametersPrivate.contrastMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int contrastMax
        {
            get
            {
                return NGViewParametersPrivate.contrastMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int contrastDefault
        {
            get
            {
                return NGViewParametersPrivate.contrastDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool contrastAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.contrastAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// The global saturation. The per-hue saturations further down are separate native settings
        /// and are not derived from this one here.
        /// </summary>
        public virtual unsafe int saturation
        {
            get
            {
                return NGViewParametersPrivate.saturation((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturation((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationMin
        {
            get
            {
                return NGViewParametersPrivate.saturationMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationMax
        {
            get
            {
                return NGViewParametersPrivate.saturationMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// An int setting, forwarded unchanged with no range check here.
        /// </summary>
        public virtual unsafe int vibrance
        {
            get
            {
                return NGViewParametersPrivate.vibrance((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_vibrance((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int vibranceMin
        {
            get
            {
                return NGViewParametersPrivate.vibranceMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int vibranceMax
        {
            get
            {
                return NGViewParametersPrivate.vibranceMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int vibranceDefault
        {
            get
            {
                return NGViewParametersPrivate.vibranceDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool vibranceAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.vibranceAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// panX, panY and zoom are float view settings, each with its own native range. Panning to
        /// both coordinates takes two separate native writes.
        /// </summary>
        public virtual unsafe float panX
        {
            get
            {
                return NGViewParametersPrivate.panX((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_panX((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float panXMin
        {
            get
            {
                return NGViewParametersPrivate.panXMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panXMax
        {
            get
            {
                return NGViewParametersPrivate.panXMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panXDefault
        {
            get
            {
                return NGViewParametersPrivate.panXDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool panXAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.panXAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see panX.
        /// </summary>
        public virtual unsafe float panY
        {
            get
            {
                return NGViewParametersPrivate.panY((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_panY((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float panYMin
        {
            get
            {
                return NGViewParametersPrivate.panYMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panYMax
        {
            get
            {
                return NGViewParametersPrivate.panYMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float panYDefault
        {
            get
            {
                return NGViewParametersPrivate.panYDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool panYAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.panYAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Read and written directly. No adjustment is made here to pan when zoom changes.
        /// </summary>
        public virtual unsafe float zoom
        {
            get
            {
                return NGViewParametersPrivate.zoom((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_zoom((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe float zoomMin
        {
            get
            {
                return NGViewParametersPrivate.zoomMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float zoomMax
        {
            get
            {
                return NGViewParametersPrivate.zoomMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe float zoomDefault
        {
            get
            {
                return NGViewParametersPrivate.zoomDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool zoomAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.zoomAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Per-hue saturations cover red, green, blue, cyan, magenta and yellow. Each is an
        /// independent int with its own range, separate from the global saturation.
        /// </summary>
        public virtual unsafe int saturationRed
        {
            get
            {
                return NGViewParametersPrivate.saturationRed((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationRed((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationRedMin
        {
            get
            {
                return NGViewParametersPrivate.saturationRedMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationRedMax
        {
            get
            {
                return NGViewParametersPrivate.saturationRedMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationRedDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationRedDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationRedAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationRedAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see saturationRed.
        /// </summary>
        public virtual unsafe int saturationGreen
        {
            get
            {
                return NGViewParametersPrivate.saturationGreen((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationGreen((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationGreenMin
        {
            get
            {
                return NGViewParametersPrivate.saturationGreenMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationGreenMax
        {
            get
            {
                return NGViewParametersPrivate.saturationGreenMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationGreenDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationGreenDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationGreenAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationGreenAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see saturationRed.
        /// </summary>
        public virtual unsafe int saturationBlue
        {
            get
            {
                return NGViewParametersPrivate.saturationBlue((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationBlue((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationBlueMin
        {
            get
            {
                return NGViewParametersPrivate.saturationBlueMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationBlueMax
        {
            get
            {
                return NGViewParametersPrivate.saturationBlueMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationBlueDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationBlueDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationBlueAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationBlueAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see saturationRed.
        /// </summary>
        public virtual unsafe int saturationCyan
        {
            get
            {
                return NGViewParametersPrivate.saturationCyan((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationCyan((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationCyanMin
        {
            get
            {
                return NGViewParametersPrivate.saturationCyanMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationCyanMax
        {
            get
            {
                return NGViewParametersPrivate.saturationCyanMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationCyanDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationCyanDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationCyanAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationCyanAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see saturationRed.
        /// </summary>
        public virtual unsafe int saturationMagenta
        {
            get
            {
                return NGViewParametersPrivate.saturationMagenta((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationMagenta((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationMagentaMin
        {
            get
            {
                return NGViewParametersPrivate.saturationMagentaMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationMagentaMax
        {
            get
            {
                return NGViewParametersPrivate.saturationMagentaMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationMagentaDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationMagentaDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationMagentaAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationMagentaAvailable((NG.ViewParameters*) this.m);
            }
        }

        /// <summary>
        /// Forwarded alone; see saturationRed.
        /// </summary>
        public virtual unsafe int saturationYellow
        {
            get
            {
                return NGViewParametersPrivate.saturationYellow((NG.ViewParameters*) this.m);
            }
            set
            {
                NGViewParametersPrivate.set_saturationYellow((NG.ViewParameters*) this.m, value);
            }
        }

        public virtual unsafe int saturationYellowMin
        {
            get
            {
                return NGViewParametersPrivate.saturationYellowMin((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationYellowMax
        {
            get
            {
                return NGViewParametersPrivate.saturationYellowMax((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe int saturationYellowDefault
        {
            get
            {
                return NGViewParametersPrivate.saturationYellowDefault((NG.ViewParameters*) this.m);
            }
        }

        public virtual unsafe bool saturationYellowAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NGViewParametersPrivate.saturationYellowAvailable((NG.ViewParameters*) this.m);
            }
        }

		/// <summary>
		/// Part of the sharpening group, alongside sharpness, sharpenRadius and sharpenEdgeMasking.
		/// It is an int.
		/// </summary>
		public virtual unsafe int sharpenDetail
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetail((NG.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_sharpenDetail((NG.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe int sharpenDetailMin
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetailMin((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenDetailMax
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetailMax((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenDetailDefault
		{
			get
			{
				return NGViewParametersPrivate.sharpenDetailDefault((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool sharpenDetailAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.sharpenDetailAvailable((NG.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// Part of the sharpening group. It is an int with its own native range.
		/// </summary>
		public virtual unsafe int sharpenEdgeMasking
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMasking((NG.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_sharpenEdgeMasking((NG.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe int sharpenEdgeMaskingMin
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingMin((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenEdgeMaskingMax
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingMax((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int sharpenEdgeMaskingDefault
		{
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingDefault((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool sharpenEdgeMaskingAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.sharpenEdgeMaskingAvailable((NG.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// An on/off switch that still follows the Min/Max/Default/Available pattern. The setter
		/// carries the U1 parameter attribute so the bool crosses as one byte in both directions.
		/// </summary>
		public virtual unsafe bool useDefringe
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringe((NG.ViewParameters*) this.m);
			}
			// Needed on the setter as well as the getter. Without it the value would be marshalled
			// at a different size from the native bool parameter.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NGViewParametersPrivate.set_useDefringe((NG.ViewParameters*) this.m, value);
			}
		}

		/// <summary>
		/// For a bool setting the range bounds are themselves bools, read from native code like the
		/// numeric ranges.
		/// </summary>
		public virtual unsafe bool useDefringeMin
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeMin((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useDefringeMax
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeMax((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useDefringeDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeDefault((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useDefringeAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useDefringeAvailable((NG.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// defringeRadius and defringeThreshold are forwarded independently of useDefringe. This
		/// wrapper does not stop them being set while the switch is off.
		/// </summary>
		public virtual unsafe float defringeRadius
		{
			get
			{
				return NGViewParametersPrivate.defringeRadius((NG.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_defringeRadius((NG.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe float defringeRadiusMin
		{
			get
			{
				return NGViewParametersPrivate.defringeRadiusMin((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe float defringeRadiusMax
		{
			get
			{
				return NGViewParametersPrivate.defringeRadiusMax((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe float defringeRadiusDefault
		{
			get
			{
				return NGViewParametersPrivate.defringeRadiusDefault((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool defringeRadiusAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.defringeRadiusAvailable((NG.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// An int, unlike the float defringeRadius.
		/// </summary>
		public virtual unsafe int defringeThreshold
		{
			get
			{
				return NGViewParametersPrivate.defringeThreshold((NG.ViewParameters*) this.m);
			}
			set
			{
				NGViewParametersPrivate.set_defringeThreshold((NG.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe int defringeThresholdMin
		{
			get
			{
				return NGViewParametersPrivate.defringeThresholdMin((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int defringeThresholdMax
		{
			get
			{
				return NGViewParametersPrivate.defringeThresholdMax((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe int defringeThresholdDefault
		{
			get
			{
				return NGViewParametersPrivate.defringeThresholdDefault((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool defringeThresholdAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.defringeThresholdAvailable((NG.ViewParameters*) this.m);
			}
		}

		/// <summary>
		/// An on/off switch that follows the same pattern and single-byte marshalling as
		/// useDefringe.
		/// </summary>
		public virtual unsafe bool useReduceFlare
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlare((NG.ViewParameters*) this.m);
			}
			// The one-byte parameter marshalling must match the native bool, as on useDefringe.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NGViewParametersPrivate.set_useReduceFlare((NG.ViewParameters*) this.m, value);
			}
		}

		public virtual unsafe bool useReduceFlareMin
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareMin((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useReduceFlareMax
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareMax((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useReduceFlareDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareDefault((NG.ViewParameters*) this.m);
			}
		}

		public virtual unsafe bool useReduceFlareAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NGViewParametersPrivate.useReduceFlareAvailable((NG.ViewParameters*) this.m);
			}
		}

        /// <summary>
        /// This is the standard dispose pattern. disposing is true from Dispose() and false from a
        /// finalizer. Both branches release the native object, so it is freed whichever way the
        /// wrapper is torn down.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // With disposing true, managed objects are still reachable, so the path through
            // Cleanup may do managed work before releasing the native object.
            if (disposing)
            {
                this.Cleanup();
            }
            else
            {
                // From a finalizer, other managed objects may already be finalized, so only the
                // native release is done here and Cleanup is bypassed.
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            // Releases the native object now rather than waiting for finalization. After this
            // returns, no property of this object may be used, since each one dereferences m.
            this.Dispose(true);
            // Called only after the release above has run, so finalization is skipped once the
            // native object is gone. Moving it earlier would lose the finalizer fallback if the
            // release threw.
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * A WPF pixel shader effect whose Input brush is sampler register s0 and whose Brightness, default
 * 1.0, is sent to constant register c0 whenever it changes. All instances share one PixelShader,
 * whose source the static constructor sets once.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Atlas.Framework.Skin
{
    public class InvertAndBrightenEffect : ShaderEffect
    {
        /// <summary>
        /// Static, so every instance uses this one shader object.
        /// </summary>
        private static PixelShader _pixelShader = new PixelShader();

        public static readonly DependencyProperty InputProperty = 
            RegisterPixelShaderSamplerProperty("Input", typeof(InvertAndBrightenEffect), 0);

        public static readonly DependencyProperty BrightnessProperty = DependencyProperty.Register("Brightness", typeof(double), 
            typeof(InvertAndBrightenEffect), new UIPropertyMetadata(1.0d, PixelShaderConstantCallback(0)));

        static InvertAndBrightenEffect()
        {
            // The compiled shader is loaded as a resource from the GalsaVia assembly; the file
            // must ship as a resource under that name.
            _pixelShader.UriSource = new Uri("pack://application:,,,/GalsaVia;component/invertandbrighten.ps");
        }

        public InvertAndBrightenEffect()
        {
            PixelShader = _pixelShader;
            // Property-changed callbacks do not run for default values, so these calls push the
            // initial Brightness and Input to the shader explicitly.
            UpdateShaderValue(BrightnessProperty);
            UpdateShaderValue(InputProperty);
        }

        public Brush Input
        {
            get
            {
                return (Brush)GetValue(InputProperty);
            }
            set
            {
                SetValue(InputProperty, value);
            }
        }

        public double Brightness
        {
            get
            {
                return (double)GetValue(BrightnessProperty);
            }
            set
            {
                SetValue(BrightnessProperty, value);
            }
        }

    }
}

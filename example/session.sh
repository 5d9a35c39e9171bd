#!/usr/bin/env bash
# An example session typed into the start: calibrates by walking into three spheres while the
# phone stand-in's fix follows the user, loads scene 0 from the resource files and scene 1 from
# the GeoAR server stand-in, and steps the experiment.
fix() { curl -s -X PUT http://127.0.0.1:5080/gPSPoint -d "{\"latitude\":$1,\"longitude\":$2,\"altitude\":200}"; }
{
  until curl -s -o /dev/null http://127.0.0.1:5080/gPSPoint && curl -s -o /dev/null http://127.0.0.1:5081/facades/code/1; do sleep 0.5; done
  sleep 2
  echo "set SquareLengthSlider 0.2"
  echo "call StartCalibration startCalibration"
  # The spheres stand 1.5 m to the sides of the user; the site's east is local x, its north local z.
  fix 48.192880872 16.368553680; echo "move 1.5 0 1.5"; sleep 8
  fix 48.192853892 16.368553663; echo "move 1.5 0 -1.5"; sleep 8
  fix 48.192880883 16.368513328; echo "move -1.5 0 1.5"; sleep 8
  echo "move 0 0 0"
  echo "set SceneSelector 0"
  echo "call GeoObjectsManager LoadScene"
  echo "show"
  echo "set SceneSelector 1"
  echo "call GeoObjectsManager LoadScene"
  echo "wait 1"
  echo "set ConditionSelector 3"
  echo "call ExperimentManager Next"
  echo "call ExperimentManager Next"
  echo "show"
  echo "quit"
} | bash "$(dirname "$0")/start.sh"
